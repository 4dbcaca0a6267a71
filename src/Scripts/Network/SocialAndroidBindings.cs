using System;
using UnityEngine;

namespace LanvoRix
{
	/// <summary>
	/// The game's social bindings on the Android device, through the game's Java plugin.
	/// </summary>
	public class SocialAndroidBindings : ISocialBindings
	{
		public void SomethingCompletelyDifferent(string code)
		{
			try
			{
				using (AndroidJavaClass plugin = new AndroidJavaClass("com.telvano.SocialBindings"))
				{
					plugin.CallStatic("somethingCompletelyDifferent", code);
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("Social bindings failed: " + e.Message);
			}
		}
	}
}
