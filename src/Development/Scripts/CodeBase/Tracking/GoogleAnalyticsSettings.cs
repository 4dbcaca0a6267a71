/*
 * Settings object whose only keyed value is the tracking id, which falls back to an empty string
 * and is listed by GetKeys; the three public fields carry in-class defaults instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanvoRix.Tracking
{
	public class GoogleAnalyticsSettings: SettingsObject<GoogleAnalyticsSettings>
	{
		public const string TrackingIdKey = "trackingId";

		public bool automaticActivityTracking = true;

		public bool reportUncaughtExceptions = true;

		public int dispatchPeriod = 30;


		public string TrackingId { get { return GetSetting(TrackingIdKey, string.Empty);} }

		public override List<string> GetKeys()
		{
			var list = new List<string>();
			list.Add(TrackingIdKey);
			return list;
		}
	}
}
