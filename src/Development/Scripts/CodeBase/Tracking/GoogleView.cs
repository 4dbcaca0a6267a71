/*
 * Tracking event carrying only a screen name, which is null when the parameterless constructor is
 * used.
 */
namespace LanvoRix.Tracking 
{
	public class GoogleView : ITrackingEvent
	{
		public GoogleView() { }
		public GoogleView(string screenName)
		{
			ScreenName = screenName;
		}

		public string ScreenName { get; protected set;}
	}
}
