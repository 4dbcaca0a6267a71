/*
 * Accepts game events to be tracked.
 */
namespace LanvoRix.Tracking
{
    public interface ITracker
    {
        void Track(IGameEvent gameEvent);
    }
}
