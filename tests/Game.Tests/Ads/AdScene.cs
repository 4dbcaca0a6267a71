// Test helper: the game started with the server settings an ads test gives (over plain defaults), once the first
// pull has come in and the ad state has taken it over.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXBERO.Cloud;
using UnityEngine;

namespace Game.Tests.Ads
{
    public static class AdScene
    {
        public static void Start(params (string key, string value)[] settings)
        {
            Dictionary<string, object> gameSettings = new Dictionary<string, object>
            {
                { "level_interstitial_minutes", "0" }, { "level_interstitial_amount", "2" }, { "start_interstitial_minutes", "0" },
                { "start_interstitial_sessions", "50" }, { "ingame_interstitial_seconds_to_first", "1000" }, { "ingame_interstitial_interval", "1000" },
                { "max_interstitials_per_session", "100" }, { "loadingscreen_minutes", "0" }, { "is_paying_user", "false" }
            };
            foreach ((string key, string value) in settings)
            {
                gameSettings[key] = value;
            }
            GameScene.Start();
            string body = Json.Encode(new Dictionary<string, object> { { "gameSettings", gameSettings } });
            GameScene.Serve("/webservice/settings?game=isocity", body);
            Until(() => CIGWebService.Instance.GameSettings != null);
            GameScene.Frames(1);
        }

        /// <summary>Steps frames, giving the network time, until the condition holds (ten seconds at most).</summary>
        public static void Until(Func<bool> condition)
        {
            for (int i = 0; i < 2000 && !condition(); i++)
            {
                GameScene.Frames(1);
                Thread.Sleep(5);
            }
        }

        public static int Shown(string line)
        {
            return GoogleAnalytics.sent.Count(sent => sent == line);
        }
    }
}
