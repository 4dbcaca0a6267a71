using System;

namespace IXBERO.Core
{
	public static class DoubleExtensions
	{
		/// <summary>
		/// Seconds as the time that is left, in its two largest units: "2d 5h", "1h 04m", "3m 09s" or "12s".
		/// </summary>
		public static string TimeLeftString(this double seconds)
		{
			TimeSpan left = TimeSpan.FromSeconds(Math.Max(0.0, Math.Ceiling(seconds)));
			if (left.Days > 0)
			{
				return string.Format("{0}d {1}h", left.Days, left.Hours);
			}
			if (left.Hours > 0)
			{
				return string.Format("{0}h {1:00}m", left.Hours, left.Minutes);
			}
			if (left.Minutes > 0)
			{
				return string.Format("{0}m {1:00}s", left.Minutes, left.Seconds);
			}
			return string.Format("{0}s", left.Seconds);
		}
	}
}
