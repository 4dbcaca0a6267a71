/*
 * Turns a game event into one tracking event or a list of them.
 */
using System.Collections.Generic;

namespace LanvoRix.Tracking
{
    public interface IGameEvent
    {
        ITrackingEvent Convert(ITrackingEvent type);
        List<ITrackingEvent> ConvertToMany(ITrackingEvent type);
    }

}
