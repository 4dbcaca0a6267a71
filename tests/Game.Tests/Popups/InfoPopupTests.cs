using System;
using System.Globalization;
using System.Linq;
using IXBERO.Cloud;
using LanvoRix;
using LanvoRix.Ads;
using UnityEngine;
using Xunit;

namespace Game.Tests.Popups
{
    public class InfoPopupTests
    {
        [Fact]
        public void The_achievement_popups_show_values_order_and_active_items_and_their_buttons_work()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CIGAchievementManager achievements = GameObject.Find("/Island").GetComponent<CIGAchievementManager>();
            achievements.Expansions.Add(2);
            AchievementPopupState popup = PopupScene.Manager.OpenPopup<AchievementPopupState>();
            popup.Achievement = CIGEnums.AchievementType.Expansions;
            AchievementPopupView view = PopupScene.View<AchievementPopupView>();
            Assert.Equal(("Expansions", "2/5"), (view.titleLabel.text, view.progressLabel.text));
            Assert.True(achievements.Expansions.Shown);

            view.OnInviteFriendsClicked();
            Assert.False(PopupScene.View<HUDView>().inviteButton.gameObject.activeSelf);
            PopupScene.Manager.OpenPopup<AchievementPopupState>().Achievement = CIGEnums.AchievementType.Expansions;
            Ads.AdScene.Until(() => Singleton<DefaultVideoManager>.Instance.VideoAvailable);
            view.OnPlayVideoClicked();
            Assert.Equal(0f, AudioListener.volume);
            Ads.AdScene.Until(() => AudioListener.volume == 1f);
            Assert.Equal(1, achievements.AchievementsByKey["WatchVideoAds"].Value);

            PopupScene.Manager.OpenPopup<AchievementsListPopupState>();
            AchievementItem[] items = PopupScene.View<AchievementsListPopupView>().Grid.GetComponentsInChildren<AchievementItem>(true);
            Assert.Equal(14, items.Length);
            Assert.Equal("Expansions", items[0].titleLabel.text);
            achievements.Expansions.Add(3);
            Assert.False(items[13].gameObject.activeSelf);
            Assert.Equal("Expansions", items[13].titleLabel.text);
        }

        [Fact]
        public void A_new_level_brings_the_level_up_popup_with_what_it_unlocks_or_its_gold()
        {
            GameScene.Start();
            GameScene.Frames(1);
            LevelUpPopupView view = PopupScene.View<LevelUpPopupView>();
            CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 100m));
            Assert.IsType<LevelUpPopupState>(PopupScene.Manager.Top);
            Assert.Equal(("Level 2!", "Park"), (view.TitleLabel.text, view.BuildingLabel1.text));
            Assert.True(view.gameObject.activeInHierarchy && view.BuildingIcon1.transform.parent.gameObject.activeSelf);
            Assert.False(view.BuildingIcon2.transform.parent.gameObject.activeSelf);
            view.OnCloseClicked();

            CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 500m));
            Assert.Equal("Level 3!", view.TitleLabel.text);
            view.OnCloseClicked();
            Assert.Equal("Level 4!", view.TitleLabel.text);
            Assert.Equal("1", view.CurrencyLabel.text);
            Assert.Equal(11m, CIGGameState.Instance.GetValue("Gold", 0m));
        }

        [Fact]
        public void Two_levels_from_one_gain_show_one_after_the_other_and_then_free_the_popups()
        {
            GameScene.Start();
            GameScene.Frames(1);
            LevelUpPopupView view = PopupScene.View<LevelUpPopupView>();
            CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 300m));
            PopupScene.Manager.Top.ClosePopup();
            PopupScene.Manager.Top.ClosePopup();
            CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 700m));
            Assert.Equal(("Level 4!", 5), (view.TitleLabel.text, CIGGameState.Instance.Level));
            PopupScene.Manager.Top.ClosePopup();
            Assert.Equal(("Level 5!", "Trading Center"), (view.TitleLabel.text, view.BuildingLabel1.text));
            PopupScene.Manager.Top.ClosePopup();
            Assert.False(PopupScene.Manager.IsOpen);
        }

        [Fact]
        public void Levels_reached_behind_another_popup_each_show_their_own_popup_and_pay_their_gold_once()
        {
            GameScene.Start();
            GameScene.Frames(1);
            LevelUpPopupView view = PopupScene.View<LevelUpPopupView>();
            PopupScene.Manager.OpenPopup<LanguagePopupState>();
            CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 600m));
            PopupScene.Manager.Top.ClosePopup();
            Assert.Equal(("Level 2!", "Park"), (view.TitleLabel.text, view.BuildingLabel1.text));
            PopupScene.Manager.Top.ClosePopup();
            Assert.Equal(("Level 3!", "Exchange Office"), (view.TitleLabel.text, view.BuildingLabel1.text));
            PopupScene.Manager.Top.ClosePopup();
            Assert.Equal(("Level 4!", "1"), (view.TitleLabel.text, view.CurrencyLabel.text));
            PopupScene.Manager.Top.ClosePopup();
            Assert.False(PopupScene.Manager.IsOpen);
            Assert.Equal(11m, CIGGameState.Instance.GetValue("Gold", 0m));
        }

        [Fact]
        public void Achievements_reached_together_show_their_popups_one_after_the_other_once_no_popup_is_up()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CIGAchievementManager achievements = GameObject.Find("/Island").GetComponent<CIGAchievementManager>();
            AchievementPopupView view = PopupScene.View<AchievementPopupView>();
            PopupScene.Manager.OpenPopup<LanguagePopupState>();
            achievements.Expansions.Add(5);
            achievements.AchievementsByKey["Speedups"].Add(10);
            Assert.IsType<LanguagePopupState>(PopupScene.Manager.Top);
            PopupScene.Manager.Top.ClosePopup();
            Assert.Equal(("Expansions", "5/5"), (view.titleLabel.text, view.progressLabel.text));
            PopupScene.Manager.Top.ClosePopup();
            Assert.Equal(("Speed-ups", "10/10"), (view.titleLabel.text, view.progressLabel.text));
            PopupScene.Manager.Top.ClosePopup();
            achievements.Expansions.Add(1);
            Assert.False(PopupScene.Manager.IsOpen);
        }

        [Fact]
        public void The_language_popup_offers_the_languages_with_texts_and_switches_to_the_one_chosen()
        {
            GameScene.Start();
            GameScene.Frames(1);
            PopupScene.Manager.OpenPopup<LanguagePopupState>();
            LanguagePopupView view = PopupScene.View<LanguagePopupView>();
            Assert.Equal(new[] { "English", "German" }, view.GetComponentsInChildren<LanguageItem>().Select(item => item.name));

            view.OnLanguageSelected(view.transform.Find("German").gameObject);
            Assert.Equal("Haus", GameObject.Find("/Island").GetComponent<CityIsland>().tilePrefabs[1].GetComponent<CIGBuilding>().LocalName);
            GameScene.Restart();
            Assert.Equal("Bargeld", Localization.Get("cash"));
            PopupScene.Manager.OpenPopup<LanguagePopupState>();
            PopupScene.View<LanguagePopupView>().OnLanguageSelected(PopupScene.View<LanguagePopupView>().transform.Find("English").gameObject);
            Assert.Equal("cash", Localization.Get("cash"));
        }

        [Fact]
        public void The_leaderboards_popup_shows_the_server_s_boards_and_the_note_to_players_without_a_name()
        {
            Cloud.Player ranked = Cloud.Player.Create("Lea");
            GameScene.Await(Cloud.Player.Services.Leaderboards.UpdateScore(new ScoreRecord
            {
                Username = ranked.Name, Sauid = ranked.Uuid, Sagid = ranked.Install, GameUuid = "isocity",
                CountryCode = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName, Data = string.Empty, PrimaryScore = 900
            }));

            PopupScene.Manager.OpenPopup<LeaderboardsPopupState>();
            LeaderboardsPopupView view = PopupScene.View<LeaderboardsPopupView>();
            Func<GameObject, bool> rankedRow = r => PopupScene.Text(r.transform, "nameLabel") == ranked.Name && PopupScene.Text(r.transform, "levelLabel") == "900";
            Ads.AdScene.Until(() => view.recyclerView.Rows.Any(rankedRow));
            Assert.NotEqual("?", PopupScene.Text(view.recyclerView.Rows.First(rankedRow).transform, "rankLabel"));
            Assert.False(PopupScene.Shown(view, "footerTextLabel"));
            view.OnLocalClicked();
            Assert.False(view.localButton.isEnabled);
            Assert.Contains(view.recyclerView.Rows, r => rankedRow(r));

            GameScene.Start();
            PopupScene.Manager.OpenPopup<LeaderboardsPopupState>();
            view = PopupScene.View<LeaderboardsPopupView>();
            Assert.Equal("Create a player name to be ranked.", PopupScene.Text(view, "footerTextLabel"));
            Assert.Equal("?", PopupScene.Text(view.recyclerView.Rows.Last(r => r.activeSelf).transform, "rankLabel"));
            view.OnLoginClicked();
            Assert.Equal("Player name", PopupScene.View<GenericPopupView>().titleLabel.text);
        }

        [Fact]
        public void A_new_event_token_makes_the_next_level_up_ask_for_a_rating_which_opens_the_store()
        {
            GameScene.Start();
            string body = "{\"eventToken\":\"" + Guid.NewGuid().ToString("N") + "\"}";
            GameScene.Serve("/webservice/settings?game=isocity", body);
            Ads.AdScene.Until(() => CIGWebService.Instance.GameSettings != null);
            EngineLoop.Run(61f, 1f);
            CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 100m));
            PopupScene.Manager.Top.ClosePopup();
            CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
            EngineLoop.Run(10f, 0.5f);
            CultureInfo.CurrentCulture = new CultureInfo("en-US");

            GenericPopupView view = PopupScene.View<GenericPopupView>();
            Assert.Equal("Enjoying the island?", view.titleLabel.text);
            Assert.Contains("screen RatingRequestPopup", GoogleAnalytics.sent);
            view.OnGreenButtonClicked();
            Assert.Equal(new[] { "market://details?id=com.example.isocity" }, Application.openedURLs);

            GameScene.Restart();
            GameScene.Frames(1);
            CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 1000m));
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void The_ad_info_popup_is_shown_when_no_other_popup_is_up()
        {
            GameScene.Start();
            GameScene.Frames(1);
            IGameInterface game = IXBERO.Core.ServiceLocator.Find<IGameInterface>();
            PopupScene.Manager.OpenPopup<LanguagePopupState>();
            Assert.False(game.ShowAdInfoPopup());
            PopupScene.Manager.Top.ClosePopup();
            Assert.True(game.ShowAdInfoPopup());
            Assert.Equal("About ads", PopupScene.View<GenericPopupView>().titleLabel.text);
        }
    }
}
