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
            Assert.Equal(100500m - 550m, CIGGameState.Instance.Balance.GetValue("Cash"));

            BuildingPopupView view = Tap(house);
            Assert.True(view.SpeedupGoldButton.gameObject.activeSelf && view.SpeedupCashButton.gameObject.activeSelf);
            Assert.Contains("Finish now for 10 diamonds or 20,000 cash.", view.InfoLabel.text);
            view.OnSpeedupGoldClicked();
            GameScene.Frames(1);
            Assert.Equal((1, 90m), (house.CurrentLevel, CIGGameState.Instance.Balance.GetValue("Gold")));

            Tap(house).OnUpgradeClicked();
            Tap(house).OnSpeedupCashClicked();
            GameScene.Frames(1);
            Assert.Equal((2, 100500m - 550m - 600m - 20000m), (house.CurrentLevel, CIGGameState.Instance.Balance.GetValue("Cash")));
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
