// Test helper: the popups of the scene the start builds, and what their views show.
using LanvoRix;
using UnityEngine;

namespace Game.Tests.Popups
{
    public static class PopupScene
    {
        public static PopupManager Manager
        {
            get { return PopupManager.Instance; }
        }

        public static T View<T>() where T : Component
        {
            return Object.FindObjectOfType<StateMachine>().GetComponentInChildren<T>(true);
        }

        public static string Text(Component view, string widget)
        {
            return view.transform.Find(widget).GetComponent<UILabel>().text;
        }

        public static bool Shown(Component view, string widget)
        {
            return view.transform.Find(widget).gameObject.activeSelf;
        }

        /// <summary>A House placed and constructed on the island.</summary>
        public static CIGBuilding House()
        {
            CityIsland island = GameObject.Find("/Island").GetComponent<CityIsland>();
            island.StartBuilding(System.Array.Find(island.tilePrefabs, p => p.name == "House"));
            GridTile tile = island.builder.currentTile;
            Object.FindObjectOfType<StateMachine>().GetComponentInChildren<HUDConfirmView>(true).OnOKButtonClicked();
            island.StartSpeedup(3600);
            GameScene.Frames(1);
            return tile.GetComponent<CIGBuilding>();
        }
    }
}
