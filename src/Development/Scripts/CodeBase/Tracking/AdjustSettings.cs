/*
 * Settings object exposing one value, the user tracking event token, which falls back to an empty
 * string; GetKeys lists that single key.
 */
using System.Collections.Generic;

namespace LanvoRix.Tracking
{
	public class AdjustSettings : SettingsObject<AdjustSettings>
	{
		public const string UserTrackingEventTokenKey = "UserTrackingEventToken";
		
		public string UserTrackingEventToken { get { return GetSetting(UserTrackingEventTokenKey, string.Empty);} }

		public override List<string> GetKeys()
		{
			var list = new List<string>();
			list.Add(UserTrackingEventTokenKey);
			return list;
		}
	}
}
