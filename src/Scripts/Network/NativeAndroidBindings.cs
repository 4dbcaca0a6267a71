using System;
using UnityEngine;

namespace LanvoRix
{
	/// <summary>
	/// The game's bindings to the Android device: store pages open through their market URL; what needs the game's
	/// Java plugin reports failure where the device has none.
	/// </summary>
	public class NativeAndroidBindings : INativeBindings
	{
		private const string PluginClass = "com.telvano.NativeBindings";

		public void ShowFacebookPrompt(string url, Action successCallback, Action failCallback)
		{
			try
			{
				using (AndroidJavaClass plugin = new AndroidJavaClass(PluginClass))
				{
					plugin.CallStatic("showFacebookPrompt", url);
				}
				successCallback();
			}
			catch (Exception e)
			{
				Debug.LogWarning("Facebook prompt failed: " + e.Message);
				failCallback();
			}
		}

		public void RateThisApp(string appId, string title, string message)
		{
			Application.OpenURL("market://details?id=" + appId);
		}

		public void OpenAppInStore(string applicationId, string link, string referrer)
		{
			Application.OpenURL((string.IsNullOrEmpty(link) ? "market://details?id=" + applicationId : link) + referrer);
		}

		public bool IsAppInstalled(string applicationId)
		{
			try
			{
				using (AndroidJavaClass plugin = new AndroidJavaClass(PluginClass))
				{
					return plugin.CallStatic<bool>("isAppInstalled", applicationId);
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("Can't tell whether " + applicationId + " is installed: " + e.Message);
				return false;
			}
		}
	}
}
