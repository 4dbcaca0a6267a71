using System.Collections.Generic;
using System.Linq;
using LanvoRix;
using UnityEngine;
using Xunit;

namespace Game.Tests.City
{
    public class GameStateTests
    {
        [Fact]
        public void The_balance_level_and_buildings_come_back_after_a_restart_and_a_new_level_is_announced()
        {
            GameScene.Start();
            GameScene.Frames(1);
            List<(string, object, object)> changes = new List<(string, object, object)>();
            CityScene.State.ValueChangedEvent += (key, old, now) => changes.Add((key, old, now));
            CityScene.State.EarnCurrencies(new Currencies("XP", 150m) + new Currencies("Gold", 5m));
            Assert.Contains((CIGGameState.LevelKey, (object)1, (object)2), changes);
            Assert.Equal((2, 0.25f), (CityScene.State.Level, CityScene.State.LevelProgress));
            CityScene.Island.StartBuilding(CityScene.Prefab("House"));
            GridIndex at = CityScene.Island.builder.currentTile.index;
            CityScene.ConfirmBar.OnOKButtonClicked();

            GameScene.Restart();
            GameScene.Frames(1);
            CIGGameState state = CityScene.State;
            Assert.Equal((500m, 15m, 170m), (state.GetValue("Cash", 0m), state.GetValue("Gold", 0m), state.GetValue("XP", 0m)));
            Assert.Equal(2, CityScene.State.Level);
            Assert.Equal(BuildingState.Constructing, CityScene.At<CIGBuilding>(at).State);
            Assert.Equal("House", CityScene.At<CIGBuilding>(at).Prefab.name);
        }

        [Fact]
        public void Spending_more_than_the_balance_is_refused_and_nothing_is_taken()
        {
            GameScene.Start();
            List<(bool, Currencies)> answers = new List<(bool, Currencies)>();
            Currencies price = new Currencies("Cash", 600m) + new Currencies("Gold", 11m);
            Assert.False(CityScene.State.SpendCurrencies(price, false, (done, spent) => answers.Add((done, spent))));
            Assert.True(CityScene.State.SpendCurrencies(new Currencies("Cash", 1000m), false, (done, spent) => answers.Add((done, spent))));

            Assert.Equal((false, 0m), (answers[0].Item1, answers[0].Item2.GetValue("Cash")));
            Assert.Equal((true, 1000m), (answers[1].Item1, answers[1].Item2.GetValue("Cash")));
            Assert.Equal((0m, 10m), (CityScene.State.GetValue("Cash", 0m), CityScene.State.GetValue("Gold", 0m)));
        }

        [Fact]
        public void An_expansion_block_costs_more_each_time_and_opens_its_land_and_the_achievement_counts()
        {
            GameScene.Start();
            CIGExpansions expansions = CityScene.Island.GetComponent<CIGExpansions>();
            CIGExpansions.ExpansionBlock block = expansions.BlockAt(new GridIndex(25, 5));
            Assert.False(block.Unlocked);
            CityScene.Island.StartBuilding(CityScene.Prefab("House"));
            GridTile house = CityScene.Island.builder.currentTile;
            Assert.False(CityScene.Island.builder.Fits(house, new GridIndex(26, 6)));
            Currencies first = block.CalculatePrice();
            Assert.Equal((5000m, 1m), (first.GetValue("Cash"), first.GetValue("Gold")));

            CityScene.State.EarnCurrencies(new Currencies("Cash", 10000m));
            Currencies cash = new Currencies("Cash", first.GetValue("Cash"));
            Assert.True(CityScene.State.SpendCurrencies(cash, false, null));
            expansions.UnlockBlock(block, cash);
            CityScene.Island.GetComponent<CIGAchievementManager>().Expansions.Add(1);

            Assert.True(expansions.IsUnlocked(new GridIndex(29, 9)));
            Assert.True(CityScene.Island.builder.Fits(house, new GridIndex(26, 6)));
            Assert.Equal(6250m, expansions.BlockAt(new GridIndex(35, 5)).CalculatePrice().GetValue("Cash"));
            Assert.Equal(1, CityScene.Island.GetComponent<CIGAchievementManager>().Expansions.Value);
            Assert.Equal(6000m, CityScene.State.GetValue("Cash", 0m));
        }

        [Fact]
        public void A_tap_on_a_locked_block_offers_it_for_sale_and_a_bought_block_keeps_no_sign_after_a_restart()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CityScene.State.EarnCurrencies(new Currencies("Cash", 10000m));
            Vector3 middle = CityScene.Island.grid.transform.position + (Vector3)CityScene.Island.grid.GetPositionForGridPoint(new GridPoint(new GridIndex(25, 5)));
            CityScene.Island.GetComponent<IslandInput>().CenterViewOn((Vector2)middle, false);
            CityScene.Tap(CityScene.Screen(middle));
            Assert.IsType<BuyExpansionPopupState>(Popups.PopupScene.Manager.Top);
            Popups.PopupScene.View<BuyExpansionPopupView>().OnBuyWithCashClicked();
            GameScene.Frames(1);
            Assert.True(CityScene.Island.GetComponent<CIGExpansions>().IsUnlocked(new GridIndex(25, 5)));
            Assert.Equal(6000m, CityScene.State.GetValue("Cash", 0m));

            GameScene.Restart();
            GameScene.Frames(1);
            CityScene.Island.GetComponent<IslandInput>().CenterViewOn((Vector2)middle, false);
            CityScene.Tap(CityScene.Screen(middle));
            Assert.False(Popups.PopupScene.Manager.IsOpen);
            Assert.Equal(11, CityScene.Island.GetComponentsInChildren<Clickable>().Length);
        }

        [Fact]
        public void Achievements_keep_their_counts_sort_the_nearest_first_and_drop_out_when_reached()
        {
            GameScene.Start();
            CIGAchievementManager achievements = CityScene.Island.GetComponent<CIGAchievementManager>();
            int reordered = 0;
            List<AchievementDefinition> deactivated = new List<AchievementDefinition>();
            achievements.AchievementOrderChanged += () => reordered++;
            achievements.AchievementsActiveChanged += changed => deactivated.AddRange(changed);

            achievements.RegisterVideoWatchedEvent();
            Assert.Equal(CIGEnums.AchievementType.WatchVideoAds, achievements.SortedAchievements[0].Type);
            achievements.Expansions.Add(5);
            Assert.False(achievements.Expansions.IsActive);
            Assert.Same(achievements.Expansions, achievements.SortedAchievements.Last());
            Assert.Same(achievements.Expansions, Assert.Single(deactivated));
            Assert.Equal(2, reordered);

            achievements.AchievementsByKey["WatchVideoAds"].Shown = true;
            GameScene.Restart();
            achievements = CityScene.Island.GetComponent<CIGAchievementManager>();
            Assert.Equal((1, true, 5), (achievements.AchievementsByKey["WatchVideoAds"].Value, achievements.AchievementsByKey["WatchVideoAds"].Shown, achievements.Expansions.Value));
        }

        [Fact]
        public void The_exchange_office_trades_gold_for_cash_in_the_deals_its_level_opens()
        {
            GameScene.Start();
            CityScene.State.EarnCurrencies(new Currencies("Cash", 1000m));
            CityScene.Island.StartBuilding(CityScene.Prefab("ExchangeOffice"));
            GridIndex at = CityScene.Island.builder.currentTile.index;
            CityScene.ConfirmBar.OnOKButtonClicked();
            CIGCurrencyExchangeOffice office = CityScene.At<CIGCurrencyExchangeOffice>(at);
            Assert.False(office.deals[0].Active);
            CityScene.Island.StartSpeedup(60);
            GameScene.Frames(1);

            Assert.True(office.deals[0].Active);
            Assert.False(office.deals[1].Active);
            Assert.False(office.Exchange(office.deals[1]));
            Assert.True(office.Exchange(office.deals[0]));
            Assert.Equal((15500m, 9m), (CityScene.State.GetValue("Cash", 0m), CityScene.State.GetValue("Gold", 0m)));
        }
    }
}
