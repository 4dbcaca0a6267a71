using System.Collections.Generic;
using System.Linq;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The game's island, on the GameObject named "Island". It places new buildings and roads through its builder and
/// the HUD's confirm bar, runs the timewarp, and keeps its tiles with the saved game.
/// </summary>
public class CityIsland : IsometricIsland {
	private const string StorageKey = "island";
	private const string TilesKey = "tiles";

	/// <summary>
	/// The prefabs of everything the island can hold, found by name when the saved tiles are loaded.
	/// </summary>
	public GameObject[] tilePrefabs;

	private Storage storage;

	void Start() {
		storage = Storage.Get(StorageLifecycle.Game);
		object saved;
		if (storage.GetDictionary(StorageKey).TryGetValue(TilesKey, out saved)) {
			foreach (Dictionary<string, object> values in (List<object>)saved) {
				GameObject prefab = tilePrefabs.First(p => p.name == (string)values["prefab"]);
				GridTile tile = builder.Place(prefab, new GridIndex((int)values["u"], (int)values["v"]), (bool)values["mirrored"]);
				builder.Occupy(tile);
				tile.status = GridTile.Status.Created;
				if (values.ContainsKey("building")) {
					tile.GetComponent<Building>().Deserialize((Dictionary<string, object>)values["building"]);
				}
			}
		}
		storage.OnSync += SaveTiles;
		GetComponent<IslandInput>().SetInitialCameraBounds();
		Debug.Log("Island ready: " + grid.Size.u + " x " + grid.Size.v + " cells, " + grid.GetComponentsInChildren<GridTile>().Length + " tiles");
	}

	void OnDestroy() {
		if (storage != null) {
			storage.OnSync -= SaveTiles;
		}
	}

	private void SaveTiles() {
		List<object> tiles = new List<object>();
		foreach (GridTile tile in grid.GetComponentsInChildren<GridTile>()) {
			if (tile.status != GridTile.Status.Created) {
				continue;
			}
			Dictionary<string, object> values = new Dictionary<string, object> {
				{ "prefab", tile.name }, { "u", tile.index.u }, { "v", tile.index.v }, { "mirrored", tile.mirrored }
			};
			Building building = tile.GetComponent<Building>();
			if (building != null) {
				values["building"] = building.Serialize();
			}
			tiles.Add(values);
		}
		storage.GetDictionary(StorageKey)[TilesKey] = tiles;
	}

	/// <summary>
	/// Starts placing a building (or, for a road, the road mode) and shows the confirm bar: OK places it, Cancel
	/// drops it, Flip mirrors it.
	/// </summary>
	public void StartBuilding(GameObject prefab) {
		StateMachine gui = FindObjectOfType<StateMachine>();
		gui.SwitchState<HUDConfirmState>();
		HUDConfirmState confirm = (HUDConfirmState)gui.CurrentState;
		if (prefab.GetComponent<Road>() != null) {
			builder.BeginRoads(prefab);
			confirm.OKEvent += () => { builder.EndRoads(); return true; };
			confirm.CancelEvent += () => { builder.EndRoads(); return true; };
			return;
		}
		builder.BeginBuilding(prefab);
		confirm.OKEvent += builder.ConfirmBuilding;
		confirm.CancelEvent += () => { builder.EndBuilding(); return true; };
		if (builder.currentTile.canMirror) {
			confirm.ShowFlipButton();
			confirm.FlipEvent += () => { builder.FlipBuilding(); return false; };
		}
	}

	/// <summary>
	/// Picks a placed tile up to move it, with the confirm bar: OK puts it down where it fits, Cancel puts it back.
	/// </summary>
	public void StartMoving(GridTile tile) {
		StateMachine gui = FindObjectOfType<StateMachine>();
		gui.SwitchState<HUDConfirmState>();
		HUDConfirmState confirm = (HUDConfirmState)gui.CurrentState;
		builder.BeginMoving(tile);
		confirm.OKEvent += builder.ConfirmBuilding;
		confirm.CancelEvent += () => { builder.EndBuilding(); return true; };
	}

	/// <summary>
	/// The timewarp: every construction and upgrade on the island moves the given number of seconds forward.
	/// </summary>
	public void StartSpeedup(int seconds) {
		foreach (Building building in grid.GetComponentsInChildren<Building>()) {
			building.SpeedUp(seconds);
		}
	}
}
