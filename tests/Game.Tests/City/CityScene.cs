// Test helper: the parts of the island scene the start builds, and taps and drags on the island's screen.
using System.Linq;
using LanvoRix;
using UnityEngine;

namespace Game.Tests.City
{
    public static class CityScene
    {
        public static CityIsland Island
        {
            get { return GameObject.Find("/Island").GetComponent<CityIsland>(); }
        }

        public static CIGGameState State
        {
            get { return CIGGameState.Instance; }
        }

        public static HUDConfirmView ConfirmBar
        {
            get { return Object.FindObjectOfType<StateMachine>().GetComponentInChildren<HUDConfirmView>(true); }
        }

        public static GameObject Prefab(string name)
        {
            return Island.tilePrefabs.First(p => p.name == name);
        }

        public static T At<T>(GridIndex cell) where T : Component
        {
            GridTile tile = Island.grid[cell].Tile;
            return tile == null ? null : tile.GetComponent<T>();
        }

        /// <summary>The screen point of a world position, the island's camera being orthographic.</summary>
        public static Vector2 Screen(Vector3 world)
        {
            Camera cam = Island.islandCamera;
            float pixelsPerUnit = cam.pixelRect.height / (2f * cam.orthographicSize);
            return cam.pixelRect.center + ((Vector2)world - (Vector2)cam.transform.position) * pixelsPerUnit;
        }

        public static Vector2 Screen(GridIndex cell)
        {
            Grid grid = Island.grid;
            return Screen(grid.transform.position + (Vector3)grid[cell].Origin + new Vector3(0f, grid.elementSize.y * 0.5f, 0f));
        }

        public static void Tap(Vector2 screen)
        {
            Input.SetTouches(new Touch(1, screen, TouchPhase.Began));
            GameScene.Frames(1);
            Input.SetTouches(new Touch(1, screen, TouchPhase.Ended));
            GameScene.Frames(1);
        }

        public static void Drag(Vector2 from, Vector2 to)
        {
            Input.SetTouches(new Touch(1, from, TouchPhase.Began));
            GameScene.Frames(1);
            Input.SetTouches(new Touch(1, to, TouchPhase.Moved));
            GameScene.Frames(1);
            Input.SetTouches(new Touch(1, to, TouchPhase.Ended));
            GameScene.Frames(1);
        }
    }
}
