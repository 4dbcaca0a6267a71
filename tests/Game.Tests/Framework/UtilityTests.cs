using IXBERO.Scheduling;
using LanvoRix;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class UtilityTests
    {
        [Fact]
        public void WaterTiler_lays_copies_without_scripts_on_the_diamond_under_the_original()
        {
            GameScene.Start();
            GameObject water = new GameObject("Water");
            water.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(580, 580), new Rect(0, 0, 580, 580), new Vector2(0.5f, 0.5f), 1f);
            WaterTiler tiler = water.AddComponent<WaterTiler>();
            tiler.tilesX = 3;
            tiler.tilesY = 2;

            GameScene.Frames(2);

            Assert.Equal(4, water.transform.childCount);
            Transform tile = water.transform.Find("Water (1, 0)");
            Assert.Equal(new Vector3(580, -279, 0), tile.position);
            Assert.Null(tile.GetComponent<WaterTiler>());
            Assert.NotNull(tile.GetComponent<SpriteRenderer>().sprite);
            Assert.Null(water.transform.Find("Water (2, 0)"));
        }

        [Fact]
        public void WaterTiler_refuses_an_object_without_a_sprite()
        {
            GameScene.Start();
            GameObject water = new GameObject("Water");
            water.AddComponent<SpriteRenderer>();
            water.AddComponent<WaterTiler>();

            GameScene.Frames(2);

            Assert.Equal(0, water.transform.childCount);
        }

        [Fact]
        public void SpriteTweenAlpha_fades_the_sprite_and_destroys_it_when_done()
        {
            GameScene.Start();
            GameObject balloon = new GameObject("Balloon");
            balloon.SetActive(false);
            SpriteTweenAlpha tween = balloon.AddComponent<SpriteTweenAlpha>();
            tween.sprite = balloon.AddComponent<SpriteRenderer>();
            tween.from = 1f;
            tween.to = 0f;
            tween.duration = 1f;
            tween.destroyOnFinish = true;
            balloon.SetActive(true);

            EngineLoop.Run(0.5f, 0.05f);
            Assert.InRange(tween.sprite.color.a, 0.4f, 0.6f);
            EngineLoop.Run(0.6f, 0.05f);
            Assert.True(balloon == null);
        }

        [Fact]
        public void LinkDragScrollView_links_the_drag_to_the_scroll_view_among_its_parents()
        {
            GameScene.Start();
            UIScrollView list = new GameObject("List").AddComponent<UIScrollView>();
            GameObject item = new GameObject("Item");
            item.transform.SetParent(new GameObject("Grid").transform);
            item.transform.parent.SetParent(list.transform);
            LinkDragScrollView link = item.AddComponent<LinkDragScrollView>();
            link.dragScrollView = item.AddComponent<UIDragScrollView>();

            GameScene.Frames(1);

            Assert.Same(list, link.dragScrollView.scrollView);
        }

        [Fact]
        public void ThereCanBeOnlyOne_makes_one_object_from_its_prefab_and_MagicalReference_finds_it()
        {
            GameScene.Start();
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject music = new GameObject("Music");
            music.AddComponent<Scheduler>();
            music.transform.SetParent(prefabs.transform);
            for (int i = 0; i < 2; i++)
            {
                GameObject scene = new GameObject("Scene" + i);
                scene.SetActive(false);
                scene.AddComponent<ThereCanBeOnlyOne>().Prefab = music;
                scene.SetActive(true);
            }

            Assert.Single(Object.FindObjectsOfType<Scheduler>(), s => s.name == "Music");
            Assert.Same(Object.FindObjectOfType<ThereCanBeOnlyOne>(), new MagicalReference<ThereCanBeOnlyOne>().reference);
        }
    }
}
