using System.Collections.Generic;

namespace LanvoRix.Tracking
{
	/// <summary>
	/// Sends the game's events that have a Google Analytics form (events, screen views, transactions) to Google Analytics.
	/// </summary>
	public class GoogleTracker : ITracker
	{
		public GoogleTracker()
		{
			GoogleAnalytics.StartSession(SettingsObject<GoogleAnalyticsSettings>.Instance.TrackingId);
		}

		public void Track(IGameEvent gameEvent)
		{
			foreach (ITrackingEvent kind in new ITrackingEvent[] { new GoogleEvent(), new GoogleView(), new GoogleTransaction() })
			{
				List<ITrackingEvent> converted = gameEvent.ConvertToMany(kind) ?? new List<ITrackingEvent> { gameEvent.Convert(kind) };
				foreach (ITrackingEvent trackingEvent in converted)
				{
					Send(trackingEvent);
				}
			}
		}

		private static void Send(ITrackingEvent trackingEvent)
		{
			GoogleEvent googleEvent = trackingEvent as GoogleEvent;
			GoogleView view = trackingEvent as GoogleView;
			GoogleTransaction transaction = trackingEvent as GoogleTransaction;
			if (googleEvent != null)
			{
				GoogleAnalytics.LogEvent(googleEvent.Category, googleEvent.Action, googleEvent.Label, googleEvent.Value);
			}
			else if (view != null)
			{
				GoogleAnalytics.LogScreen(view.ScreenName);
			}
			else if (transaction != null)
			{
				GoogleAnalytics.LogTransaction(transaction.OrderId, transaction.ProductId, transaction.Euros, transaction.Name, transaction.Category);
			}
		}
	}
}
