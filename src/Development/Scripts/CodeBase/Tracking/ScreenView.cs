using System.Collections.Generic;

namespace LanvoRix.Tracking
{
	/// <summary>
	/// A screen the player saw.
	/// </summary>
	public class ScreenView : IGameEvent
	{
		public ScreenView(string screen)
		{
			Screen = screen;
		}

		public string Screen { get; protected set; }

		public ITrackingEvent Convert(ITrackingEvent type)
		{
			return type is GoogleView ? new GoogleView(Screen) : null;
		}

		public List<ITrackingEvent> ConvertToMany(ITrackingEvent type)
		{
			return null;
		}
	}
}
