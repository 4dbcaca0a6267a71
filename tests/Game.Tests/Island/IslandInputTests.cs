using System.Collections.Generic;
using LanvoRix;
using UnityEngine;
using Xunit;

namespace Game.Tests.Island
{
    public class IslandInputTests
    {
        static CityIsland island;
        static Camera cam;
        static IslandInput input;

        static void StartIsland()
        {
            GameScene.Start();
            island = GameObject.Find("/Island").GetComponent<CityIsland>();
            cam = island.islandCamera;
            input = island.GetComponent<IslandInput>();
            input.SetInitialCameraBounds();
        }

        static void Fingers(params (int id, float x, float y, TouchPhase phase)[] touches)
        {
            List<Touch> list = new List<Touch>();
            foreach (var t in touches)
            {
                list.Add(new Touch(t.id, new Vector2(t.x, t.y), t.phase));
            }
            Input.SetTouches(list.ToArray());
            GameScene.Frames(1);
        }

        static void Mouse(float x, float y, bool down)
        {
            Input.SetMouse(new Vector3(x, y, 0f), down);
            GameScene.Frames(1);
        }

        static List<GameObject> Clickable(string name, Vector3 position)
        {
            List<GameObject> clicks = new List<GameObject>();
            GameObject house = new GameObject(name);
            house.transform.position = position;
            house.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
            LanvoRix.Clickable.Instance(house).OnClickEvent += clicks.Add;
            return clicks;
        }

        [Fact]
        public void A_one_finger_drag_pans_the_camera_within_the_island_bounds()
        {
            StartIsland();
            Assert.Equal(new Vector3(0f, -20f, -100f), cam.transform.position);
            Assert.Equal(2.88f, cam.orthographicSize, 3);

            Fingers((1, 512, 384, TouchPhase.Began));
            Fingers((1, 612, 334, TouchPhase.Moved));
            float worldPerPixel = 2f * cam.orthographicSize / 768f;
            Assert.Equal(-100f * worldPerPixel, cam.transform.position.x, 3);
            Assert.Equal(-20f + 50f * worldPerPixel, cam.transform.position.y, 3);

            for (int x = 612; x > -20000; x -= 2000)
            {
                Fingers((1, x, 334, TouchPhase.Moved));
            }
            Assert.Equal(island.islandWorldBounds.max.x - cam.orthographicSize * cam.aspect, cam.transform.position.x, 3);
        }

        [Fact]
        public void A_quick_release_flings_the_camera_which_slows_down_and_a_new_touch_stops_it()
        {
            StartIsland();
            Fingers((1, 300, 384, TouchPhase.Began));
            Fingers((1, 340, 384, TouchPhase.Moved));
            Fingers((1, 380, 384, TouchPhase.Moved));
            Fingers((1, 380, 384, TouchPhase.Ended));
            float released = cam.transform.position.x;
            GameScene.Frames(1);
            float first = released - cam.transform.position.x;
            GameScene.Frames(1);
            float second = released - cam.transform.position.x - first;
            Assert.True(first > 0f && second > 0f && second < first);

            Fingers((2, 100, 100, TouchPhase.Began));
            float stopped = cam.transform.position.x;
            GameScene.Frames(5);
            Assert.Equal(stopped, cam.transform.position.x);
            Assert.Equal(FlingAfterAFirstFingerLifts(false), FlingAfterAFirstFingerLifts(true), 4);
        }

        /// <summary>Two fingers down, the first lifts, the second flings, with or without a third finger resting meanwhile.</summary>
        static float FlingAfterAFirstFingerLifts(bool third)
        {
            input.SetInitialCameraBounds();
            Fingers((5, 100, 100, TouchPhase.Began), (6, 300, 384, TouchPhase.Began));
            Fingers((5, 100, 100, TouchPhase.Ended), (6, 300, 384, TouchPhase.Stationary));
            for (int x = 340; x <= 420; x += 40)
            {
                TouchPhase resting = x == 340 ? TouchPhase.Began : TouchPhase.Stationary;
                Fingers(third ? new[] { (6, (float)x, 384f, TouchPhase.Moved), (7, 600f, 100f, resting) } : new[] { (6, (float)x, 384f, TouchPhase.Moved) });
            }
            Fingers((6, 420, 384, TouchPhase.Ended));
            float released = cam.transform.position.x;
            GameScene.Frames(1);
            return released - cam.transform.position.x;
        }

        [Fact]
        public void The_mouse_wheel_and_pinching_zoom_within_the_pixels_per_inch_limits()
        {
            StartIsland();
            Input.SetAxis("Mouse ScrollWheel", 0.05f);
            GameScene.Frames(1);
            Assert.Equal(island.minPixelsPerInch * 768f / (2f * island.pixelsPerUnit * island.dpi), cam.orthographicSize, 3);

            input.SetInitialCameraBounds();
            Fingers((1, 412, 384, TouchPhase.Began), (2, 612, 384, TouchPhase.Began));
            Fingers((1, 312, 384, TouchPhase.Moved), (2, 712, 384, TouchPhase.Moved));
            Assert.Equal(1.44f, cam.orthographicSize, 3);
            Fingers((1, 500, 384, TouchPhase.Moved), (2, 524, 384, TouchPhase.Moved));
            Assert.Equal(island.maxPixelsPerInch * 768f / (2f * island.pixelsPerUnit * island.dpi), cam.orthographicSize, 3);
        }

        [Fact]
        public void A_mouse_drag_pans_and_a_mouse_click_taps_only_when_released()
        {
            StartIsland();
            List<GameObject> clicks = Clickable("House", new Vector3(0f, -20f, 0f));
            Mouse(512, 384, true);
            Mouse(512, 384, true);
            Mouse(512, 384, true);
            Assert.Empty(clicks);
            Mouse(512, 384, false);
            Assert.Single(clicks);

            Mouse(512, 384, true);
            Mouse(412, 384, true);
            Mouse(412, 384, false);
            Assert.Equal(100f * 2f * cam.orthographicSize / 768f, cam.transform.position.x, 3);
            Assert.Single(clicks);
        }

        [Fact]
        public void A_tap_fires_the_front_most_clickable_under_the_finger_and_a_tap_on_water_nothing()
        {
            StartIsland();
            List<GameObject> back = Clickable("Back", new Vector3(0f, -20f, 5f));
            List<GameObject> front = Clickable("Front", new Vector3(0.5f, -20f, 1f));

            Fingers((1, 512, 384, TouchPhase.Began));
            Fingers((1, 512, 384, TouchPhase.Ended));
            Fingers((1, 20, 20, TouchPhase.Began));
            Fingers((1, 20, 20, TouchPhase.Ended));

            Assert.Equal("Front", Assert.Single(front).name);
            Assert.Empty(back);
        }

        [Fact]
        public void CenterViewOn_animates_to_a_cell_or_jumps_to_an_object_inside_the_bounds()
        {
            StartIsland();
            input.CenterViewOn(new GridIndex(10, 10), true);
            GameScene.Frames(3);
            Assert.True(cam.transform.position.y > -20f && cam.transform.position.y < -10.5f);
            GameScene.Frames(15);
            Assert.Equal(new Vector2(0f, -10.5f), (Vector2)cam.transform.position);

            GameObject corner = new GameObject("Lighthouse");
            corner.transform.position = new Vector3(-41f, -20f, 0f);
            input.CenterViewOn(corner, false);
            Assert.Equal(new Vector2(island.islandWorldBounds.min.x + cam.orthographicSize * cam.aspect, -20f), (Vector2)cam.transform.position);
        }
    }
}
