using System.Collections.Generic;

namespace LanvoRix.Tracking
{
	/// <summary>
	/// A rewarded video watched through an ad provider.
	/// </summary>
	public class VideoWatched : IGameEvent
	{
		public VideoWatched(string provider)
		{
			Provider = provider;
		}

		public string Provider { get; protected set; }

		public ITrackingEvent Convert(ITrackingEvent type)
		{
			return type is GoogleEvent ? new GoogleEvent("Video", "Watched", Provider, 1) : null;
		}

		public List<ITrackingEvent> ConvertToMany(ITrackingEvent type)
		{
			return null;
		}
	}
}
