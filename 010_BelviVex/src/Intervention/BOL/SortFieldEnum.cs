/*
 * Sort field and direction choices. Both start at 0, so the defaults are ParticipantId and
 * Ascending.
 */
namespace BelviVex.Intervention.BOL
{
    public enum SortFieldEnum
    {
        ParticipantId = 0,
        ParticipantName,
        DateCreated,
        DateCompleted,
        DateToBeCompleted
    }

    public enum SortDirectionEnum
    {
        Ascending=0,
        Descending=1
    }
}
