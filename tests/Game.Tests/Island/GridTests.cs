using System.Collections.Generic;
using LanvoRix;
using UnityEngine;
using Xunit;

namespace Game.Tests.Island
{
    public class GridTests
    {
        class Messages : MonoBehaviour
        {
            public List<string> received = new List<string>();

            void OnGridTileStatusChanged(GridTile.Status old)
            {
                received.Add("status from " + old);
            }

            void OnGridTileHiddenChanged()
            {
                received.Add("hidden");
            }
        }

        static Grid StartGrid()
        {
            GameScene.Start();
            return GameObject.Find("/Island/Grid").GetComponent<Grid>();
        }

        /// <summary>A tile as a prefab holds it: a sprite two units wide standing on its bottom corner, and a box collider.</summary>
        static GridTile Tile(Grid grid, string name, int sizeU, int sizeV, bool road)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(grid.transform);
            go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), new Vector2(0.5f, 0f), 100f);
            go.AddComponent<BoxCollider2D>();
            GridTile tile = go.AddComponent<GridTile>();
            tile.gridSizeU = sizeU;
            tile.gridSizeV = sizeV;
            if (road)
            {
                go.AddComponent<Road>();
            }
            go.SetActive(true);
            return tile;
        }

        [Fact]
        public void The_grid_converts_positions_to_cells_and_back_up_to_its_edges()
        {
            Grid grid = StartGrid();
            Assert.Equal(new GridIndex(0, 0), grid.ConvertIslandCoordinateToGridIndex(new Vector2(0f, -0.5f)));
            Assert.Equal(new GridIndex(39, 0), grid.ConvertIslandCoordinateToGridIndex(new Vector2(39.9f, -20f)));
            Assert.Equal(new GridIndex(39, 39), grid.ConvertIslandCoordinateToGridIndex(new Vector2(0f, -39.9f)));
            Assert.True(grid.ConvertIslandCoordinateToGridIndex(new Vector2(0f, 0.1f)).isInvalid);
            Assert.True(grid.ConvertIslandCoordinateToGridIndex(new Vector2(40.1f, -20f)).isInvalid);
            Assert.True(grid.ConvertIslandCoordinateToGridIndex(new Vector2(0f, -40.1f)).isInvalid);
            Assert.Null(grid[GridIndex.invalid]);

            GridIndex cell = new GridIndex(7, 3);
            Vector2 centre = grid.GetPositionForGridPoint(new GridPoint(cell)) + new Vector2(0f, -grid.elementSize.y * 0.5f);
            Assert.Equal(cell, grid.ConvertIslandCoordinateToGridIndex(centre));
            Assert.Equal(grid[cell].Origin, centre + new Vector2(0f, -grid.elementSize.y * 0.5f));
        }

        [Fact]
        public void A_tile_stands_on_its_cell_at_the_grid_s_depth_roads_further_back_and_mirrored_tiles_flipped()
        {
            Grid grid = StartGrid();
            GridTile house = Tile(grid, "House", 2, 2, false);
            GridTile road = Tile(grid, "Road", 1, 1, true);
            house.index = new GridIndex(5, 7);
            road.index = new GridIndex(5, 7);
            house.mirrored = true;
            house.UpdateTransform();
            road.UpdateTransform();

            Assert.Equal(new Vector3(-2f, -7f, 7f), house.transform.localPosition);
            Assert.Equal(-1f, house.transform.localScale.x);
            Assert.Equal(grid.GetZForGridPoint(road.middle) + grid.zRoadOffset, road.transform.localPosition.z);
            Assert.Same(grid[house.index], house.element);
        }

        [Fact]
        public void Hiding_a_tile_hides_its_renderer_collider_and_icon_and_status_changes_are_sent()
        {
            Grid grid = StartGrid();
            GridTile house = Tile(grid, "House", 2, 2, false);
            Messages messages = house.gameObject.AddComponent<Messages>();

            house.status = GridTile.Status.Preview;
            house.status = GridTile.Status.Preview;
            house.hidden = true;

            Assert.Equal(new[] { "status from None", "hidden" }, messages.received);
            Assert.False(house.Renderer.enabled);
            Assert.False(house.Collider2D.enabled);
            house.canHide = false;
            house.hidden = true;
            Assert.False(house.hidden);
            Assert.True(house.Renderer.enabled);
        }

        [Fact]
        public void A_tile_without_a_grid_size_is_refused_when_it_wakes()
        {
            Grid grid = StartGrid();
            GridTile flat = Tile(grid, "Flat", 0, 1, false);
            Assert.Null(flat.Renderer);
            Assert.False(flat.index.isInvalid);
        }

        [Fact]
        public void The_icon_of_the_highest_priority_shows_over_the_tile_and_its_action_runs_on_a_tap()
        {
            Grid grid = StartGrid();
            GridTile house = Tile(grid, "House", 2, 2, false);
            house.index = new GridIndex(5, 7);
            house.UpdateTransform();
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject upgrade = new GameObject("UpgradeIcon");
            upgrade.transform.SetParent(prefabs.transform);
            GameObject cash = new GameObject("CashIcon");
            cash.AddComponent<BoxCollider2D>();
            cash.transform.SetParent(prefabs.transform);
            List<GameObject> collected = new List<GameObject>();

            GridTileIcon icons = GridTileIcon.Instance(house);
            icons.SetIcon("upgrade", upgrade, GridTileIcon.NormalPriority);
            icons.SetIcon("cash", cash, GridTileIcon.HighPriority, collected.Add);
            icons.SetIcon("quiet", upgrade, GridTileIcon.LowPriority);
            GameScene.Frames(1);

            Transform shown = house.transform.Find("CashIcon(Clone)");
            Assert.Equal(new Vector3(-2f, -6f, 7f - 20f / 80f * 0.5f), shown.position);
            Assert.Null(house.transform.Find("UpgradeIcon(Clone)"));
            IslandInput input = GameObject.Find("/Island").GetComponent<IslandInput>();
            input.SetInitialCameraBounds();
            input.CenterViewOn(shown.gameObject, false);
            System.Action tap = () =>
            {
                Input.SetTouches(new Touch(1, new Vector2(512, 384), TouchPhase.Began));
                GameScene.Frames(1);
                Input.SetTouches(new Touch(1, new Vector2(512, 384), TouchPhase.Ended));
                GameScene.Frames(1);
            };
            tap();
            Assert.Same(shown.gameObject, Assert.Single(collected));

            house.hidden = true;
            Assert.False(shown.GetComponent<BoxCollider2D>().enabled);
            icons.RemoveIcon("cash");
            GameScene.Frames(1);
            Assert.Null(house.transform.Find("CashIcon(Clone)"));
            Assert.NotNull(house.transform.Find("UpgradeIcon(Clone)"));

            house.hidden = false;
            icons.SetIcon("upgrade", cash, GridTileIcon.NormalPriority);
            GameScene.Frames(1);
            Assert.Null(house.transform.Find("UpgradeIcon(Clone)"));
            icons.SetIcon("bonus", cash, GridTileIcon.HighPriority, collected.Add);
            GameScene.Frames(1);
            tap();
            Assert.Equal(2, collected.Count);
        }

        [Fact]
        public void The_overlay_tints_the_cells_it_is_given_and_leaves_the_rest_transparent()
        {
            Grid grid = StartGrid();
            GridOverlay overlay = grid.GetComponent<GridOverlay>();
            GameScene.Frames(1);
            overlay.SetColor(new GridIndex(1, 2), Color.red);
            overlay.SetColor(new GridIndex(39, 39), Color.green);
            GameScene.Frames(1);

            Assert.Equal(Color.red, overlay.GetColor(new GridIndex(1, 2)));
            Assert.Equal(Color.green, overlay.GetColor(new GridIndex(39, 39)));
            Assert.Equal(GridOverlay.TransparentColor, overlay.GetColor(new GridIndex(2, 1)));
            MeshRenderer drawn = grid.transform.Find("Overlay").GetComponent<MeshRenderer>();
            Assert.Equal(40f, drawn.material.GetFloat("_GridU"));
            Assert.Equal(new Vector3(40f, -20f, 0f), grid.transform.Find("Overlay").GetComponent<MeshFilter>().sharedMesh.vertices[1]);
        }
    }
}
