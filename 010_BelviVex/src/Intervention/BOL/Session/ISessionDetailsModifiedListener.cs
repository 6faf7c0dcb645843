namespace BelviVex.Intervention.BOL.Session
{
    /// <summary>
    /// Implemented by anything that must refresh when session details change.
    /// </summary>
    public interface ISessionDetailsModifiedListener
    {
        /// <summary>
        /// Called when the session context is modified.
        /// </summary>
        void SessionDetailsHasBeenModified();
    }
}
