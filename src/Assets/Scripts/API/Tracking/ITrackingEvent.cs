namespace LanvoRix.Tracking
{
    /// <summary>
    /// One event in the form of an analytics backend; a tracker hands one to IGameEvent.Convert as the kind it wants.
    /// </summary>
    public interface ITrackingEvent
    {
    }
}
