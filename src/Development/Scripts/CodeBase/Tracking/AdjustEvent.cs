using System.Collections.Generic;

namespace LanvoRix.Tracking
{
	/// <summary>
	/// An event in Adjust's form: its event token and parameters.
	/// </summary>
	public class AdjustEvent : ITrackingEvent
	{
		public AdjustEvent(string eventToken, Dictionary<string, string> parameters)
		{
			EventToken = eventToken;
			Parameters = parameters;
		}

		public string EventToken { get; protected set; }
		public Dictionary<string, string> Parameters { get; protected set; }
	}
}
