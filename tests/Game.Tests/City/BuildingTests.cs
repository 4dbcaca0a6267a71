using System.Collections.Generic;
using System.Linq;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;
using Xunit;

namespace Game.Tests.City
{
    public class BuildingTests
    {
        [Fact]
        public void A_bought_building_is_dragged_placed_paid_for_and_constructed_or_sped_up()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CityIsland island = CityScene.Island;
            island.StartBuilding(CityScene.Prefab("House"));
            CIGBuilder builder = island.builder;
            GridTile preview = builder.currentTile;
            Assert.Equal(GridTile.Status.Preview, preview.status);
            GridIndex start = preview.index;
            Assert.Equal(CIGBuilder.FreeColor, island.grid.GetComponent<GridOverlay>().GetColor(start));

            GridIndex target = new GridIndex(start.u - 3, start.v - 2);
            Vector3 body = preview.GetComponent<BoxCollider2D>().bounds.center;
            CityScene.Drag(CityScene.Screen(body), CityScene.Screen(body + (Vector3)(island.grid[target].Origin - island.grid[start].Origin)));
            Assert.Equal(target, preview.index);
            Assert.Equal(GridOverlay.TransparentColor, island.grid.GetComponent<GridOverlay>().GetColor(start));

            CityScene.ConfirmBar.OnFlipButtonClicked();
            Assert.True(preview.mirrored);
            CityScene.ConfirmBar.OnOKButtonClicked();
            Assert.IsType<HUDState>(Object.FindObjectOfType<StateMachine>().CurrentState);
            Assert.Equal((500m, 10m, 20m), (CityScene.State.GetValue("Cash", 0m), CityScene.State.GetValue("Gold", 0m), CityScene.State.GetValue("XP", 0m)));
            CIGBuilding house = CityScene.At<CIGBuilding>(target);
            Assert.Equal(BuildingState.Constructing, house.State);
            Assert.Same(house, CityScene.At<CIGBuilding>(new GridIndex(target.u - 1, target.v - 1)));

            GameScene.Frames(1);
            Assert.False(house.Activated);
            island.StartSpeedup(30);
            GameScene.Frames(1);
            Assert.Equal(BuildingState.Normal, house.State);
            Assert.True(house.Activated);
            Assert.Equal(20, CityScene.State.Population);
        }

        [Fact]
        public void Cancelling_or_lacking_the_price_places_nothing_and_spends_nothing()
        {
            GameScene.Start();
            CityIsland island = CityScene.Island;
            island.StartBuilding(CityScene.Prefab("House"));
            CityScene.ConfirmBar.OnCancelButtonClicked();
            GameScene.Frames(1);
            Assert.Equal(1000m, CityScene.State.GetValue("Cash", 0m));
            Assert.Empty(island.grid.GetComponentsInChildren<CIGBuilding>());

            island.StartBuilding(CityScene.Prefab("TradingCenter"));
            CityScene.ConfirmBar.OnOKButtonClicked();
            GameScene.Frames(1);
            Assert.Equal((1000m, 10m), (CityScene.State.GetValue("Cash", 0m), CityScene.State.GetValue("Gold", 0m)));
            Assert.Empty(island.grid.GetComponentsInChildren<CIGBuilding>());
            Assert.False(island.builder.isBuilding);
        }

        [Fact]
        public void A_preview_on_taken_or_locked_land_is_not_placed()
        {
            GameScene.Start();
            CityIsland island = CityScene.Island;
            island.StartBuilding(CityScene.Prefab("Park"));
            GridIndex parkAt = island.builder.currentTile.index;
            CityScene.ConfirmBar.OnOKButtonClicked();

            island.StartBuilding(CityScene.Prefab("Park"));
            island.builder.UpdateBuild(parkAt);
            Assert.Equal(CIGBuilder.TakenColor, island.grid.GetComponent<GridOverlay>().GetColor(parkAt));
            CityScene.ConfirmBar.OnOKButtonClicked();
            Assert.IsType<HUDConfirmState>(Object.FindObjectOfType<StateMachine>().CurrentState);
            GridIndex locked = new GridIndex(22, 5), open = new GridIndex(15, 5);
            island.builder.UpdateBuild(locked);
            CityScene.ConfirmBar.OnOKButtonClicked();
            Assert.IsType<HUDConfirmState>(Object.FindObjectOfType<StateMachine>().CurrentState);
            Assert.Equal(700m, CityScene.State.GetValue("Cash", 0m));

            Vector3 body = island.builder.currentTile.GetComponent<BoxCollider2D>().bounds.center;
            GameScene.Frames(1);
            island.GetComponent<IslandInput>().CenterViewOn((Vector2)body, false);
            CityScene.Drag(CityScene.Screen(body), CityScene.Screen(body + (Vector3)(island.grid[open].Origin - island.grid[locked].Origin)));
            CityScene.ConfirmBar.OnOKButtonClicked();
            Assert.NotNull(CityScene.At<CIGBuilding>(open));
        }

        [Fact]
        public void In_road_mode_taps_add_and_remove_roads_and_in_destroy_mode_taps_demolish()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CityIsland island = CityScene.Island;
            island.StartBuilding(CityScene.Prefab("House"));
            GridIndex houseAt = island.builder.currentTile.index;
            CityScene.ConfirmBar.OnOKButtonClicked();

            IslandInput input = island.GetComponent<IslandInput>();
            input.CenterViewOn(new GridIndex(3, 2), false);
            island.StartBuilding(CityScene.Prefab("Road"));
            Assert.True(island.grid.GetComponentInChildren<CIGBuilding>().Tile.hidden);
            GridIndex[] cells = { new GridIndex(2, 2), new GridIndex(3, 2), new GridIndex(4, 2) };
            foreach (GridIndex cell in cells)
            {
                CityScene.Tap(CityScene.Screen(cell));
            }
            CityScene.Tap(CityScene.Screen(cells[1]));
            CityScene.ConfirmBar.OnOKButtonClicked();
            GameScene.Frames(1);
            Assert.NotNull(CityScene.At<Road>(cells[0]));
            Assert.Null(CityScene.At<Road>(cells[1]));
            Assert.Equal(500m - 30m, CityScene.State.GetValue("Cash", 0m));
            Assert.False(island.grid.GetComponentInChildren<CIGBuilding>().Tile.hidden);

            island.destroyer.isDestroying = true;
            CityScene.Tap(CityScene.Screen(cells[0]));
            input.CenterViewOn(houseAt, false);
            CityScene.Tap(CityScene.Screen(houseAt));
            GameScene.Frames(1);
            Assert.Null(CityScene.At<Road>(cells[0]));
            Assert.Null(CityScene.At<CIGBuilding>(houseAt));
            Assert.NotNull(CityScene.At<Road>(cells[2]));
        }

        [Fact]
        public void Upgrades_raise_the_level_and_happiness_follows_its_rules_through_a_restart()
        {
            GameScene.Start();
            CityIsland island = CityScene.Island;
            island.StartBuilding(CityScene.Prefab("Park"));
            GridIndex at = island.builder.currentTile.index;
            CityScene.ConfirmBar.OnOKButtonClicked();
            CIGBuilding park = CityScene.At<CIGBuilding>(at);
            Assert.Equal(0, park.Happiness);
            island.StartSpeedup(20);
            GameScene.Frames(1);
            Assert.Equal(30, park.Happiness);

            park.StartUpgrade();
            Assert.True(park.IsUpgrading);
            Assert.Equal((1m, 2000m), (park.SpeedupCostGold, park.SpeedupCostCash));
            island.StartSpeedup(40);
            GameScene.Frames(1);
            Assert.Equal((1, 40), (park.CurrentLevel, park.Happiness));

            GameScene.Restart();
            GameScene.Frames(1);
            park = CityScene.At<CIGBuilding>(at);
            Assert.Equal((1, 40, true), (park.CurrentLevel, park.Happiness, park.Activated));
            Assert.Equal(40, park.Serialize()["happiness"]);
            CityScene.Island.destroyer.ClickedBuilding(park);
            Assert.Equal(0, park.Happiness);
        }
    }
}
