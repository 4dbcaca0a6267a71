using System;
using System.Collections;
using IXBERO.Scheduling;

namespace LanvoRix
{
    public class Wait {

		/// <summary>
		/// Wait until the return value of isDone is true
		/// </summary>
		/// <example>
		/// IEnumerator Start()
		/// {
		/// 	yield return Wait.UntilTrue(() => testCoroutinesRun);
		/// 	testStatus += "Coroutine Started ";
		/// }
		/// </example>
		/// <returns>Yieldable IEnumarator</returns>
		public static Func<bool> UntilTrue(Func<bool> isDone)
		{
			// Returns the delegate unchanged to be yielded directly, so the wait depends on the
			// scheduler handling a yielded Func<bool>.
			return isDone;
		}

		/// <summary>
		/// Wait until the return value of isDone is true - testing each intervals interval
		/// </summary>
		/// <example>
		/// IEnumerator Start()
		/// {
		/// 	yield return Wait.UntilTrue(() => testCoroutinesRun);
		///		yield return Wait.UntilTrue(() => testVar, 0.5);
		/// 	testStatus += "Coroutine Started ";
		/// }
		/// </example>
		/// <param name="isDone">Returns true or false</param>
		/// <param name="intervals">Yielded between each check</param>
		/// <returns>Yieldable IEnumarator</returns>
		public static IEnumerator UntilTrue(Func<bool> isDone, double intervals)
		{
			// If isDone is already true, nothing is yielded; otherwise the interval is yielded as
			// a double before each further check.
			while (!isDone())
			{
				yield return intervals;
			}
		}

		public static IEnumerator UnityUntilTrue(Func<bool> isDone)
		{
			while (!isDone())
			{
				yield return null;
			}
		}

		/// <summary>
		/// Wait for milliseconds
		/// </summary>
		/// <param name="amount">Milliseconds</param>
		/// <returns>Yieldable IEnumarator</returns>
		public static IEnumerator Milliseconds(double amount)
		{
			// Yields an absolute time rather than a delay. For example, 250 ms at Timing.time 10.0
			// yields 10.25.
			yield return (Timing.time + amount / 1000.0);
		}

		/// <summary>
		/// Wait for seconds
		/// </summary>
		/// <param name="amount">Seconds</param>
		/// <returns>Yieldable IEnumarator</returns>
		public static IEnumerator Seconds(double amount)
		{
			yield return (Timing.time + amount);
		}

		/// <summary>
		/// Wait for minutes
		/// </summary>
		/// <param name="amount">Minutes</param>
		/// <returns>Yieldable IEnumarator</returns>
		public static IEnumerator Minutes(double amount)
		{
			yield return (Timing.time + (amount * 60.0));
		}

		/// <summary>
		/// Wait for Hours
		/// </summary>
		/// <param name="amount">Hours</param>
		/// <returns>Yieldable IEnumarator</returns>
		public static IEnumerator Hours(double amount)
		{
			yield return (Timing.time + (amount * 60.0 * 60.0));
		}

		/// <summary>
		/// Wait for days
		/// </summary>
		/// <param name="amount">days</param>
		/// <returns>Yieldable IEnumarator</returns>
		public static IEnumerator Days(double amount)
		{
			// One day is 86400 seconds.
			yield return (Timing.time + (amount * 60.0 * 60.0 * 24));
		}

		/// <summary>
		/// Wait for next frame
		/// </summary>
		/// <returns>Yieldable IEnumarator</returns>
		public static IEnumerator Frame()
		{
			yield return null;
		}

		/// <summary>
		/// Wait for specific number of frames
		/// </summary>
		/// <param name="count">number of frames to wait for</param>
		/// <returns>Yieldable IEnumarator</returns>
		public static IEnumerator Frames(int count)
		{
			// A count of zero or less yields nothing.
			for (int i = 0; i < count; i++)
			{
				yield return Frame();
			}
		}
    }
}
