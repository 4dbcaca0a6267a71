using System.Collections.Generic;
using LanvoRix;
using UnityEngine;
using Xunit;

namespace Game.Tests.Popups
{
    public class GenericAndTimewarpTests
    {
        static GenericPopupView Generic(List<string> log, bool dismissable)
        {
            PopupScene.Manager.OpenPopup<GenericPopupState>().UpdateInfo(null, null, "Title", "Body", "Yes", "No",
                () => log.Add("green"), () => log.Add("red"), () => log.Add("close"), dismissable);
            return PopupScene.View<GenericPopupView>();
        }

        [Fact]
        public void The_generic_popup_runs_its_button_s_action_then_its_close_action_and_the_overlay_closes_it_only_when_dismissable()
        {
            GameScene.Start();
            List<string> log = new List<string>();
            GenericPopupView view = Generic(log, false);
            Assert.Equal(("Title", "Body", "Yes"), (view.titleLabel.text, view.bodyLabel.text, view.greenButton.GetComponentInChildren<UILabel>().text));
            Assert.False(view.closeButton.gameObject.activeSelf);
            view.OnBlackOverlayClicked();
            Assert.True(PopupScene.Manager.IsOpen);
            view.OnGreenButtonClicked();
            view.OnRedButtonClicked();
            Assert.Equal(new[] { "green", "close" }, log);

            Generic(log, true).OnRedButtonClicked();
            Generic(log, true).OnBlackOverlayClicked();
            Generic(log, true).OnCloseClicked();
            Assert.Equal(new[] { "green", "close", "red", "close", "close", "close" }, log);
            Assert.False(PopupScene.Manager.IsOpen);
        }

        [Fact]
        public void A_popup_closes_once_and_queued_popups_wait_while_the_queue_is_suppressed()
        {
            GameScene.Start();
            List<string> log = new List<string>();
            GenericPopupState generic = PopupScene.Manager.OpenPopup<GenericPopupState>();
            generic.UpdateInfo(null, null, "Title", "Body", "Yes", null, null, null, () => log.Add("close"), true);
            PopupScene.Manager.RequestPopup<SpeedupPopupState>();
            generic.ClosePopup();
            generic.ClosePopup();
            Assert.Equal(new[] { "close" }, log);
            Assert.IsType<SpeedupPopupState>(PopupScene.Manager.Top);

            PopupScene.Manager.SuppressQueue = true;
            PopupScene.Manager.Top.ClosePopup();
            PopupScene.Manager.RequestPopup<LanguagePopupState>();
            GameScene.Frames(1);
            Assert.False(PopupScene.Manager.IsOpen);
            PopupScene.Manager.SuppressQueue = false;
            GameScene.Frames(1);
            Assert.IsType<LanguagePopupState>(PopupScene.Manager.Top);
            Input.SetKey(KeyCode.Escape, true);
            GameScene.Frames(1);
            Assert.False(PopupScene.Manager.IsOpen);
        }

        [Fact]
        public void The_timewarp_costs_and_lasts_by_level_and_confirming_spends_gold_and_speeds_up_the_island()
        {
            GameScene.Start();
            GameScene.Frames(1);
            SpeedupPopupView view = PopupScene.View<SpeedupPopupView>();
            Dictionary<int, (string, string)> byLevel = new Dictionary<int, (string, string)>();
            foreach (int level in new[] { 19, 20, 40, 60 })
            {
                while (CIGGameState.Instance.Level < level)
                {
                    CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 50m * level * (level - 1)));
                }
                PopupScene.Manager.OpenPopup<SpeedupPopupState>();
                byLevel[level] = (view.costLabel.text, view.timeLabel.text);
                view.OnCancelClicked();
            }
            Assert.Equal(("2", "15:00"), byLevel[19]);
            Assert.Equal(("2", "20:00"), byLevel[20]);
            Assert.Equal(("3", "30:00"), byLevel[40]);
            Assert.Equal(("4", "45:00"), byLevel[60]);

            CIGBuilding house = PopupScene.House();
            house.maximumLevel = 2;
            house.upgradeDuration = 2000f;
            CIGGameState.Instance.EarnCurrencies(new Currencies("Cash", 1000m));
            house.StartUpgrade();
            decimal gold = CIGGameState.Instance.GetValue("Gold", 0m);
            PopupScene.Manager.OpenPopup<SpeedupPopupState>();
            view.OnConfirmClicked();
            GameScene.Frames(1);
            Assert.Equal((1, gold - 4m), (house.CurrentLevel, CIGGameState.Instance.GetValue("Gold", 0m)));
            Assert.Contains("event MinGold/Timewarp/45:00/4", GoogleAnalytics.sent);

            CIGGameState.Instance.SpendCurrencies(new Currencies("Gold", CIGGameState.Instance.GetValue("Gold", 0m)), false, null);
            PopupScene.Manager.OpenPopup<SpeedupPopupState>();
            view.OnConfirmClicked();
            Assert.IsType<SpeedupPopupState>(PopupScene.Manager.Top);
        }
    }
}
