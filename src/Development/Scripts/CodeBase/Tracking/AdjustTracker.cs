using System.Collections.Generic;

namespace LanvoRix.Tracking
{
	/// <summary>
	/// Sends the game's events that have an Adjust form to Adjust.
	/// </summary>
	public class AdjustTracker : ITracker
	{
		public void Track(IGameEvent gameEvent)
		{
			AdjustEvent kind = new AdjustEvent(null, null);
			List<ITrackingEvent> converted = gameEvent.ConvertToMany(kind) ?? new List<ITrackingEvent> { gameEvent.Convert(kind) };
			foreach (AdjustEvent adjustEvent in converted)
			{
				if (adjustEvent != null && !string.IsNullOrEmpty(adjustEvent.EventToken))
				{
					Adjust.trackEvent(adjustEvent.EventToken, adjustEvent.Parameters);
				}
			}
		}
	}
}
