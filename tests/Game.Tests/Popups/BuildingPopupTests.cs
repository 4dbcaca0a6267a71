using LanvoRix;
using LanvoRix.Ads;
using UnityEngine;
using Xunit;

namespace Game.Tests.Popups
{
    public class BuildingPopupTests
    {
        static BuildingPopupView Tap(CIGBuilding building)
        {
            building.GetComponent<Clickable>().OnClick(building.gameObject);
            return PopupScene.View<BuildingPopupView>();
        }

        [Fact]
        public void A_tapped_building_shows_its_info_and_what_can_be_done_now()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CIGBuilding house = PopupScene.House();
            BuildingPopupView view = Tap(house);

            Assert.IsType<BuildingPopupState>(PopupScene.Manager.Top);
            Assert.Equal(("House", "A home for 20 citizens."), (view.TitleLabel.text, view.InfoLabel.text));
            Assert.False(view.ActivateButton.gameObject.activeSelf);
            Assert.False(view.UpgradeButton.gameObject.activeSelf);
            Assert.True(view.RelocateButton.gameObject.activeSelf && view.DestroyButton.gameObject.activeSelf);
            Assert.False(view.SpeedupGoldButton.gameObject.activeSelf);
            Assert.Equal(house.GetComponent<SpriteRenderer>().sprite, view.BuildingSprite.sprite2D);
        }

        static void TapOnScreen(Vector3 world)
        {
            GameObject.Find("/Island").GetComponent<IslandInput>().CenterViewOn((Vector2)world, false);
            City.CityScene.Tap(City.CityScene.Screen(world));
        }

        [Fact]
        public void A_tap_on_a_building_s_middle_opens_its_popup_and_one_on_the_cell_in_front_opens_nothing()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CIGBuilding house = PopupScene.House();
            Grid grid = house.Tile.grid;
            GridIndex at = house.Tile.index;
            TapOnScreen(grid.transform.position + (Vector3)grid[new GridIndex(at.u + 1, at.v + 1)].Origin + new Vector3(0f, 0.5f, 0f));
            Assert.False(PopupScene.Manager.IsOpen);
            TapOnScreen(grid.transform.position + (Vector3)grid.GetPositionForGridPoint(new GridPoint(at)));
            Assert.Same(house, ((BuildingPopupState)PopupScene.Manager.Top).Building);
        }

        [Fact]
        public void A_tap_on_a_working_exchange_office_opens_its_deals_then_its_building_popup()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CityIsland island = City.CityScene.Island;
            CIGGameState.Instance.EarnCurrencies(new Currencies("Cash", 1000m));
            island.StartBuilding(City.CityScene.Prefab("ExchangeOffice"));
            GridIndex at = island.builder.currentTile.index;
            City.CityScene.ConfirmBar.OnOKButtonClicked();
            CIGCurrencyExchangeOffice office = City.CityScene.At<CIGCurrencyExchangeOffice>(at);
            Vector3 middle = office.GetComponent<BoxCollider2D>().bounds.center;
            TapOnScreen(middle);
            Assert.IsType<BuildingPopupState>(PopupScene.Manager.Top);
            PopupScene.Manager.Top.ClosePopup();

            island.StartSpeedup(60);
            GameScene.Frames(1);
            TapOnScreen(middle);
            Assert.IsType<CurrencyExchangeOfficePopupState>(PopupScene.Manager.Top);
            ExchangeButton[] deals = PopupScene.View<CurrencyExchangeOfficePopupView>().Grid.GetComponentsInChildren<ExchangeButton>();
            Assert.Equal((2, true, false), (deals.Length, deals[0].button.isEnabled, deals[1].button.isEnabled));
            deals[0].OnClick();
            Assert.Equal((15500m, 9m), (CIGGameState.Instance.GetValue("Cash", 0m), CIGGameState.Instance.GetValue("Gold", 0m)));
            Assert.Same(office, ((BuildingPopupState)PopupScene.Manager.Top).Building);
        }

        [Fact]
        public void Upgrading_pays_the_next_level_and_gold_or_cash_finish_it_at_once()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CIGBuilding house = PopupScene.House();
            house.maximumLevel = 3;
            house.upgradeDuration = 3000f;
            CIGGameState.Instance.EarnCurrencies(new Currencies("Cash", 100000m) + new Currencies("Gold", 90m));
            Tap(house).OnUpgradeClicked();
            Assert.True(house.IsUpgrading);
            Assert.Equal(100500m - 550m, CIGGameState.Instance.GetValue("Cash", 0m));

            BuildingPopupView view = Tap(house);
            Assert.True(view.SpeedupGoldButton.gameObject.activeSelf && view.SpeedupCashButton.gameObject.activeSelf);
            Assert.Contains("Finish now for 10 diamonds or 20,000 cash.", view.InfoLabel.text);
            view.OnSpeedupGoldClicked();
            GameScene.Frames(1);
            Assert.Equal((1, 90m), (house.CurrentLevel, CIGGameState.Instance.GetValue("Gold", 0m)));

            Tap(house).OnUpgradeClicked();
            Tap(house).OnSpeedupCashClicked();
            GameScene.Frames(1);
            Assert.Equal((2, 100500m - 550m - 600m - 20000m), (house.CurrentLevel, CIGGameState.Instance.GetValue("Cash", 0m)));
        }

        [Fact]
        public void A_short_upgrade_can_be_finished_by_watching_a_video()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CIGBuilding house = PopupScene.House();
            house.maximumLevel = 3;
            CIGGameState.Instance.EarnCurrencies(new Currencies("Cash", 1000m));
            Tap(house).OnUpgradeClicked();
            GameScene.Frames(1);
            Ads.AdScene.Until(() => Singleton<DefaultVideoManager>.Instance.VideoAvailable);

            BuildingPopupView view = Tap(house);
            Assert.True(view.SpeedupVideoButton.gameObject.activeSelf);
            Assert.False(view.SpeedupGoldButton.gameObject.activeSelf);
            view.OnSpeedupVideoClicked();
            Ads.AdScene.Until(() => house.CurrentLevel == 1);
            Assert.Equal(1, house.CurrentLevel);
            Assert.Equal(1, Singleton<VideoRewards2Manager>.Instance.VideosRewardsThisTimespan);
        }

        [Fact]
        public void Relocate_moves_the_building_and_destroy_demolishes_it()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CIGBuilding house = PopupScene.House();
            CityIsland island = GameObject.Find("/Island").GetComponent<CityIsland>();
            GridIndex from = house.Tile.index;
            GridIndex to = new GridIndex(from.u - 4, from.v - 4);

            Tap(house).OnRelocateClicked();
            Assert.Equal(GridTile.Status.Moving, house.Tile.status);
            island.builder.UpdateBuild(to);
            PopupScene.View<HUDConfirmView>().OnOKButtonClicked();
            Assert.Null(island.grid[from].Tile);
            Assert.Same(house.Tile, island.grid[to].Tile);

            Tap(house).OnDestroyClicked();
            GameScene.Frames(1);
            Assert.Null(island.grid[to].Tile);
            Assert.True(house == null);
        }
    }
}
