/*
 * Singleton that forwards each game event, in list order, to every tracker provider the game
 * interface returned at construction; RemovedTracker drops one so later events skip it.
 */
using System.Collections.Generic;
using IXBERO.Core;

namespace LanvoRix.Tracking
{
	public sealed class Trackers : Singleton<Trackers>, ITracker
	{
		private List<ITracker> _trackers;

		public Trackers()
		{
			IGameInterface game = ServiceLocator.Find<IGameInterface>();
			_trackers = new List<ITracker>(game.GetProviders<ITracker>());
		}

		public void Track(IGameEvent gameEvent)
		{
			var count = _trackers.Count;
			for (var i = 0; i < count; i++)
			{
				_trackers[i].Track(gameEvent);
			}
		}

		public void RemovedTracker(ITracker tracker)
		{
			_trackers.Remove(tracker);
		}
	}
}
