using System;
using System.Collections.Generic;
using UnityEngine;

namespace IXBERO.Core
{
	/// <summary>
	/// Runs the clock timers: each calls back once the wall clock reaches its time, then every interval until cancelled.
	/// </summary>
	public class TimerManager : SingletonMonobehaviour<TimerManager>
	{
		private readonly List<Timer> _timers = new List<Timer>();

		public Timer CreateClockTimer(DateTime firstUtc, TimeSpan interval, Action callback)
		{
			Timer timer = new Timer(firstUtc, interval, callback);
			_timers.Add(timer);
			return timer;
		}

		private void Update()
		{
			DateTime now = DateTime.UtcNow;
			foreach (Timer timer in _timers.ToArray())
			{
				if (!timer.Cancelled && timer.NextUtc <= now)
				{
					timer.NextUtc += timer.Interval;
					if (timer.NextUtc <= now)
					{
						timer.NextUtc = now + timer.Interval;
					}
					try
					{
						timer.Callback();
					}
					catch (Exception e)
					{
						Debug.LogException(e, this);
					}
				}
			}
			_timers.RemoveAll(timer => timer.Cancelled);
		}
	}
}
