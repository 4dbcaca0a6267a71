using System.Collections.Generic;
using System.Linq;
using LanvoRix;
using LanvoRix.Ads;
using LanvoRix.Tracking;
using UnityEngine;
using Xunit;

namespace Game.Tests.Ads
{
    public class VideoAndStateTests
    {
        [Fact]
        public void A_rewarded_video_mutes_the_game_while_it_plays_rewards_counts_and_tracks_it()
        {
            AdScene.Start();
            DefaultVideoManager videos = DefaultVideoManager.Instance;
            AdScene.Until(() => videos.VideoAvailable);
            List<bool> watched = new List<bool>();
            videos.VideoWatchedEvent += (fullView, reward) => watched.Add(fullView);

            videos.ShowVideo();
            Assert.Equal(0f, AudioListener.volume);
            AdScene.Until(() => watched.Count > 0);

            Assert.Equal(new[] { true }, watched);
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal(1, Object.FindObjectOfType<CIGAchievementManager>().AchievementsByKey["WatchVideoAds"].Value);
            Assert.Single(GoogleAnalytics.sent, line => line.StartsWith("event Video/Watched/") && line.EndsWith("Provider/1"));
            AdScene.Until(() => videos.VideoAvailable);
            Assert.True(videos.VideoAvailable);
        }

        [Fact]
        public void Without_an_offerwall_provider_there_is_no_offerwall()
        {
            AdScene.Start();
            Assert.False(DefaultOfferwallManager.Instance.IsAvailable("Gold"));
            DefaultOfferwallManager.Instance.ShowOfferwall("Gold");
            Assert.Equal(1f, AudioListener.volume);
        }

        [Fact]
        public void The_ad_state_takes_the_server_settings_and_keeps_them_without_the_server()
        {
            AdScene.Start(("level_interstitial_amount", "7"), ("is_paying_user", "true"));
            Assert.Equal(7, SharedAdState.Instance.GetInt("level_interstitial_amount", 5));
            Assert.True(SharedAdState.Instance.IsPayingUser);

            UnityEngine.Debug.Log("the server goes away");
            System.Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:1");
            GameScene.Restart();
            GameScene.Frames(2);
            Assert.Equal(7, SettingsObject<InterstitialSettings>.Instance.LevelInterstitialAmount);
            Assert.True(SharedAdState.Instance.IsPayingUser);
        }

        [Fact]
        public void Game_events_reach_each_analytics_backend_in_its_own_form()
        {
            AdScene.Start();
            Singleton<Trackers>.Instance.Track(new MinGold("Expansion", 5, "#1"));
            Singleton<Trackers>.Instance.Track(new TrackUser(7, "abc"));

            Assert.Contains("event MinGold/Expansion/#1/5", GoogleAnalytics.sent);
            Assert.Equal(new[] { "event isocity-user userId=id:7 userKey=abc" }, Adjust.sent);
        }

        [Fact]
        public void The_device_bindings_open_store_pages_and_know_no_installed_apps()
        {
            AdScene.Start();
            INativeBindings bindings = GameInterface().GetNativeBindings();
            bindings.RateThisApp("com.example.isocity", string.Empty, string.Empty);
            bindings.OpenAppInStore("com.example.farm", null, "&referrer=isocity");
            bool? prompted = null;
            bindings.ShowFacebookPrompt("https://example.com/isocity", () => prompted = true, () => prompted = false);

            Assert.Equal(new[] { "market://details?id=com.example.isocity", "market://details?id=com.example.farm&referrer=isocity" }, Application.openedURLs);
            Assert.False(bindings.IsAppInstalled("com.example.farm"));
            Assert.False(prompted);
        }

        static IGameInterface GameInterface()
        {
            return IXBERO.Core.ServiceLocator.Find<IGameInterface>();
        }
    }
}
