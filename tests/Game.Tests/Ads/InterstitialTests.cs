using System;
using System.IO;
using LanvoRix;
using LanvoRix.Ads;
using Prime31;
using Xunit;

namespace Game.Tests.Ads
{
    public class InterstitialTests
    {
        static void ReachLevel(int level)
        {
            while (CIGGameState.Instance.Level < level)
            {
                CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 50m * (CIGGameState.Instance.Level + 1) * CIGGameState.Instance.Level - CIGGameState.Instance.GetValue("XP", 0m)));
                GameScene.Frames(2);
            }
        }

        [Fact]
        public void A_level_up_shows_an_AdMob_interstitial_each_time_the_level_gap_allows_it_and_none_to_a_paying_user()
        {
            AdScene.Start();
            ReachLevel(2);
            Assert.Equal(1, AdMob.interstitialsShown);
            Assert.Equal(1, AdScene.Shown("screen AdMob Interstitial"));
            ReachLevel(3);
            Assert.Equal(1, AdMob.interstitialsShown);
            ReachLevel(4);
            Assert.Equal(2, AdMob.interstitialsShown);

            AdScene.Start(("is_paying_user", "true"));
            Assert.True(SharedAdState.Instance.IsPayingUser);
            ReachLevel(4);
            Assert.Equal(0, AdMob.interstitialsShown);
            AdMobProvider.Instance.PreloadInterstitial(InterstitialType.LevelUp);
            GameScene.Frames(2);
            Assert.Equal(0, AdMob.interstitialsShown);
        }

        static void RunUntil(float time)
        {
            while (UnityEngine.Time.time < time)
            {
                GameScene.Frames(1);
            }
        }

        [Fact]
        public void Play_time_shows_one_after_the_first_wait_then_one_every_interval()
        {
            AdScene.Start(("ingame_interstitial_seconds_to_first", "30"), ("ingame_interstitial_interval", "50"));
            RunUntil(29.5f);
            Assert.Equal(0, AdMob.interstitialsShown);
            RunUntil(30.5f);
            Assert.Equal(1, AdMob.interstitialsShown);
            RunUntil(79.5f);
            Assert.Equal(1, AdMob.interstitialsShown);
            RunUntil(80.5f);
            Assert.Equal(2, AdMob.interstitialsShown);

            AdScene.Start(("ingame_interstitial_seconds_to_first", "30"), ("ingame_interstitial_interval", "50"), ("max_interstitials_per_session", "1"));
            RunUntil(80.5f);
            Assert.Equal(1, AdMob.interstitialsShown);
        }

        [Fact]
        public void Every_second_session_starts_with_a_loading_screen_interstitial()
        {
            AdScene.Start();
            int[] shown = new int[4];
            for (int session = 1; session < 4; session++)
            {
                GameScene.Restart();
                GameScene.Frames(3);
                shown[session] = AdMob.interstitialsShown;
            }
            Assert.Equal(new[] { 0, 0, 1, 0 }, shown);
        }

        [Fact]
        public void The_banner_waits_for_the_minutes_and_spares_paying_users_and_shows_through_AdMob()
        {
            AdScene.Start(("loadingscreen_minutes", "5"));
            bool? shown = null;
            Assert.False(DefaultBannerManager.Instance.ShowBanner(0, result => shown = result));

            AdScene.Start(("loadingscreen_minutes", "0"), ("is_paying_user", "true"));
            Assert.False(DefaultBannerManager.Instance.ShowBanner(0, result => shown = result));

            AdScene.Start();
            Assert.True(DefaultBannerManager.Instance.ShowBanner(0, result => shown = result));
            GameScene.Frames(2);
            Assert.True(shown);
            Assert.True(AdMob.bannerShowing);
            DefaultBannerManager.Instance.HideBanner();
            Assert.False(AdMob.bannerShowing);
            ReachLevel(2);
            Assert.Equal(1, AdMob.interstitialsShown);
        }

        [Fact]
        public void Of_two_level_up_requests_one_refused_by_the_network_the_other_still_shows()
        {
            string resources = Path.Combine(Path.GetTempPath(), "isocity-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(resources);
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources")))
            {
                File.WriteAllText(Path.Combine(resources, Path.GetFileName(file)), File.ReadAllText(file).Replace("/1000000001,ca-app-pub-0000000000000000/1100000001", "/1000000001,not-an-ad-unit"));
            }
            Environment.SetEnvironmentVariable("RESOURCES_PATH", resources);
            try
            {
                AdScene.Start();
                ReachLevel(2);
                ReachLevel(4);
                Assert.Equal(1, AdMob.interstitialsShown);
            }
            finally
            {
                Environment.SetEnvironmentVariable("RESOURCES_PATH", null);
            }
        }
    }
}
