/*
 * Game event announcing a user. Its parameters hold the user id with an "id:" prefix (42 becomes
 * "id:42") and the user key, and its event key is read from AdjustSettings on each access. Convert
 * returns an AdjustEvent only when the requested type is one and null otherwise, and ConvertToMany
 * always returns null.
 */
using LanvoRix.Tracking;
using System.Collections.Generic;

namespace LanvoRix.Tracking 
{
    public class TrackUser : IGameEvent
    {
        public TrackUser(long userId, string userKey)
        {
            Parameters = new Dictionary<string, string>();
            Parameters["userId"] = string.Format("id:{0}", userId);
            Parameters["userKey"] = userKey;
        }

        public string EventKey
        {
            get
            {
                return SettingsObject<AdjustSettings>.Instance.UserTrackingEventToken;
            }
        }

        public Dictionary<string, string> Parameters { get; protected set; }

        public ITrackingEvent Convert(ITrackingEvent type)
        {
            if (type is AdjustEvent)
            {
                return new AdjustEvent(EventKey, Parameters);
            }
            else
                return null;
        }

        public List<ITrackingEvent> ConvertToMany(ITrackingEvent type)
        {
            return null;
        }
    }
}
