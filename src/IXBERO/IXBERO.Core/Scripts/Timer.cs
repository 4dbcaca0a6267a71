using System;

namespace IXBERO.Core
{
	/// <summary>
	/// A clock timer made by the TimerManager: it calls back at its time and again every interval until cancelled.
	/// </summary>
	public class Timer
	{
		internal Timer(DateTime nextUtc, TimeSpan interval, Action callback)
		{
			NextUtc = nextUtc;
			Interval = interval;
			Callback = callback;
		}

		internal DateTime NextUtc { get; set; }
		internal TimeSpan Interval { get; private set; }
		internal Action Callback { get; private set; }
		internal bool Cancelled { get; private set; }

		public void Cancel()
		{
			Cancelled = true;
		}
	}
}
