namespace LanvoRix
{
    /// <summary>
    /// Callers only report events here. The manager itself decides when a rating request follows.
    /// </summary>
    public interface IRatingRequestManager
    {
        /// <summary>
        /// Notifies the manager that a new interesting event has occurred.
        /// </summary>
        void NotifyInterestingEvent();
    }
}
