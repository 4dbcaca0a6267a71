using UnityEngine;

namespace LanvoRix {
	/// <summary>
	/// An island: its camera and the world bounds the camera stays in, its zoom limits, its grid, and the
	/// builder and destroyer that taps on it drive, and the game's state.
	/// </summary>
	public class IsometricIsland : MonoBehaviour {
		public Camera islandCamera;
		public Bounds islandWorldBounds;
		public float pixelsPerUnit = 100f;
		public float dpi = 160f;
		public float minPixelsPerInch = 40f;
		public float maxPixelsPerInch = 200f;
		public Grid grid;
		public CIGBuilder builder;
		public CIGDestroyer destroyer;
		public CIGGameState gameState;

		/// <summary>
		/// The island the component belongs to: the nearest among its parents, else the island of the scene, else null.
		/// </summary>
		public static IsometricIsland Current(Component component) {
			IsometricIsland island = component != null ? component.GetComponentInParent<IsometricIsland>() : null;
			return island != null ? island : FindObjectOfType<IsometricIsland>();
		}
	}
}
