namespace BelviVex.Intervention.BOL.Session
{
    /// <summary>
    /// Status of a request session, stored as its int value in the sessions table.
    /// </summary>
    public enum PlanQuestSessionStatus
    {
        NotRequested = 0,
        Requested = 1,
        Received = 2,
    }

    /// <summary>
    /// Whether the worksite has sent the session back to the physician, stored as its int value.
    /// </summary>
    public enum PlanQuestSessionStatusAtWorksite
    {
        NotSentBackToPhysician = 0,
        SentBackToPhysician = 1,
    }
}
