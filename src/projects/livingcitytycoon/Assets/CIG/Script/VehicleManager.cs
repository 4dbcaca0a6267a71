/*
 * Keeps the island's moving traffic in proportion to its roads, walkways, rivers, rails and
 * service buildings. It registers prefab sets with the stats of each road kind in Awake. It
 * recomputes preferred counts per registration whenever roads or service tiles change or the
 * Christmas setting flips. Road callbacks hold recomputation back while a road-building session is
 * open, and Start also spawns the Santa craft. Two speech balloons follow: one pays cash scaled by
 * player level, the other counts Christmas gifts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoRix;
using IXBERO.Core;
using System.Linq;
using UnityEngine;

public class CIGVehicleManager : VehicleManager {

	/// <summary>
	/// Each value is cast to int and passed to GetStatsForRoadType to pick the stats for that kind
	/// of ground.
	/// </summary>
	public enum RoadType
	{
		Road = 1,
		Walkway = 2,
		River = 4,
		Rail = 8
	}

	public GameObject[] carPrefabs;
	public GameObject[] fireDepartmentPrefabs;
	public GameObject[] hospitalPrefabs;
	public GameObject[] policeStationPrefabs;
	public GameObject[] pedestrianPrefabs;
	public GameObject[] boatPrefabs;
	
	public GameObject taxiPrefab;
	public GameObject ambulancePrefab;
	public GameObject policePrefab;
	public GameObject firetruckPrefab;
	public GameObject trainPrefab;
	public GameObject santaPrefab;

	public GameObject santaCraftPrefab;

	private VehicleRegistration carRegistration;
	private VehicleRegistration taxiRegistration;
	private VehicleRegistration firetruckRegistration;
	private VehicleRegistration ambulanceRegistration;
	private VehicleRegistration policeRegistration;
	private VehicleRegistration pedestrianRegistration;
	private VehicleRegistration boatRegistration;
	private VehicleRegistration trainRegistration;
	private VehicleRegistration santaRegistration;

	public VehicleRegistration SantaRegistration { get { return santaRegistration; } }
	
	/// <summary>
	/// True between WillBeginBuildingRoads and DidFinishBuildingRoads, so counts are computed once
	/// after the session instead of after every road piece.
	/// </summary>
	private bool buildingRoads = false;

	protected override void Awake () {
		base.Awake();

		// A registration is created only when its prefab or prefab array is set and non-empty;
		// SetPreferredCounts skips any that stay null.
		var roadStats = GetStatsForRoadType((int)RoadType.Road);

		if (carPrefabs != null && carPrefabs.Length > 0) {
			carRegistration = roadStats.RegisterVehicle(carPrefabs);
		}
		if (taxiPrefab != null) {
			taxiRegistration = roadStats.RegisterVehicle(taxiPrefab);
		}
		if (firetruckPrefab != null) {
			firetruckRegistration = roadStats.RegisterVehicle(firetruckPrefab);
		}
		if (ambulancePrefab != null) {
			ambulanceRegistration = roadStats.RegisterVehicle(ambulancePrefab);
		}
		if (policePrefab != null) {
			policeRegistration = roadStats.RegisterVehicle (policePrefab);
		}
		if (santaPrefab != null) {
			santaRegistration = roadStats.RegisterVehicle(santaPrefab);
		}

		var walkwayStats = GetStatsForRoadType((int)RoadType.Walkway);
		if (pedestrianPrefabs != null && pedestrianPrefabs.Length > 0) {
			pedestrianRegistration = walkwayStats.RegisterVehicle(pedestrianPrefabs);
		}

		var riverStats = GetStatsForRoadType((int)RoadType.River);
		if (boatPrefabs != null && boatPrefabs.Length > 0) {
			boatRegistration = riverStats.RegisterVehicle(boatPrefabs);
		}

		var railStats = GetStatsForRoadType((int)RoadType.Rail);
		if (trainPrefab != null){
			trainRegistration = railStats.RegisterVehicle(trainPrefab);
		}

		CIGSettings.Instance.ChristmasSettingChanged += OnChristmasSettingChanged;
	}

	protected override void Start () {
		base.Start();

		InitializeSantaCraft();

		// The first count is deferred like every other recount instead of being computed inline
		// here.
		SetPreferredCountsOnNextFrame();
	}

	public void RegisterTrainStation(CIGTrainStation trainstation) {
		if (trainstation != null && !_trainStations.Contains(trainstation)) {
			_trainStations.Add(trainstation);
		}
	}

	public void UnregisterTrainStation(CIGTrainStation trainstation) {
		_trainStations.Remove(trainstation);
	}

	/// <summary>
	/// May hold entries that have since become null; GetTrainStations removes them as it goes.
	/// </summary>
	private List<CIGTrainStation> _trainStations = new List<CIGTrainStation>();

	public IEnumerable<CIGTrainStation> GetTrainStations() {
		// The index advances only when a station is yielded; after RemoveAt the next element
		// shifts into slot i and is checked on the following pass.
		for (int i = 0; i < _trainStations.Count;) {
			var ts = _trainStations[i];
			if (ts != null) {
				i++;
				yield return ts;
			} else {
				_trainStations.RemoveAt(i);
			}
		}
	}


	public override void WillBeginBuildingRoads (int type) {
		base.WillBeginBuildingRoads(type);
		buildingRoads = true;
	}

	public override void DidBuildRoadAt (GridIndex index, Road road) {
		base.DidBuildRoadAt (index, road);
		if (!buildingRoads) {
			SetPreferredCountsOnNextFrame();
		}
	}

	public override void WillDestroyRoadAt (GridIndex index, Road road) {
		base.WillDestroyRoadAt(index, road);
		if (!buildingRoads) {
			SetPreferredCountsOnNextFrame();
		}

		// The loop only records whether any train stands on the destroyed road's grid index;
		// ContinueTrain then goes to the first train in the array.
		var trains = FindObjectsOfType<CIGTrain>();
		if (trains.Length > 0) {
			bool destroyRoadIsPartOfTrainPath = false;
			foreach(var t in trains) {
				if (t.CurrentLocationIndex == road.gridIndex) {
					destroyRoadIsPartOfTrainPath = true;
				}
			}
			if (destroyRoadIsPartOfTrainPath) {
				trains.First().ContinueTrain();
			}
		}
	}

	public override void DidFinishBuildingRoads (int type) {
		base.DidFinishBuildingRoads(type);
		buildingRoads = false;
		SetPreferredCountsOnNextFrame();
	}

	public override void DidBuildTileAt (GridIndex index, GridTile tile) {
		base.DidBuildTileAt(index, tile);
		if (IsTileInteresting(tile)) {
			SetPreferredCountsOnNextFrame();
		}
	}

	public override void WillDestroyTileAt (GridIndex index, GridTile tile) {
		base.WillDestroyTileAt (index, tile);
		if (IsTileInteresting(tile)) {
			SetPreferredCountsOnNextFrame();
		}
	}

	private void SetPreferredCountsOnNextFrame() {
		// Unity's Invoke calls the method by name after 0.001 s, so renaming SetPreferredCounts
		// breaks this without a compile error; each call schedules its own run.
		Invoke("SetPreferredCounts", 0.001f);
	}

	private void SetPreferredCounts() {
		int firedepartmentCount = CountTilesLikePrefabs(fireDepartmentPrefabs);
		int hospitalCount = CountTilesLikePrefabs(hospitalPrefabs);
		int policestationCount = CountTilesLikePrefabs(policeStationPrefabs);

		var stats = GetStatsForRoadType((int)RoadType.Road);
		// Road budget, traced: area 140 gives 20, halved at Christmas to 10. With 3 fire
		// departments, 2 hospitals and 1 police station, this leaves 7, 5 and 4. Taxis take 1,
		// leaving 3 for cars.
		int vehicleCountOnRoads = stats.Area/7/(CIGSettings.Instance.IsChristmas? 2 : 1);
		if (santaRegistration != null) {
			// Santa gets half of the already reduced budget and is not subtracted from it, so it
			// comes on top of the other road vehicles.
			santaRegistration.PreferredCount = CIGSettings.Instance.IsChristmas ? (vehicleCountOnRoads/2) : 0;
		}

		if (firetruckRegistration != null) {
			firetruckRegistration.PreferredCount = Math.Min(vehicleCountOnRoads, firedepartmentCount);
			vehicleCountOnRoads -= firetruckRegistration.PreferredCount;
		}

		if (ambulanceRegistration != null) {
			ambulanceRegistration.PreferredCount = Math.Min(vehicleCountOnRoads, hospitalCount);
			vehicleCountOnRoads -= ambulanceRegistration.PreferredCount;
		}

		if (policeRegistration != null) {
			policeRegistration.PreferredCount = Math.Min(vehicleCountOnRoads, policestationCount);
			vehicleCountOnRoads -= policeRegistration.PreferredCount;
		}

		if (taxiRegistration != null) {
			// At least one taxi is wanted, but the Min below caps it to what is left, so a spent
			// budget gives zero taxis.
			int preferredTaxiCount = Math.Max(1, vehicleCountOnRoads / 8);
			taxiRegistration.PreferredCount = Math.Min(vehicleCountOnRoads, preferredTaxiCount);
			vehicleCountOnRoads -= taxiRegistration.PreferredCount;
		}

		if (carRegistration != null) {
			carRegistration.PreferredCount = vehicleCountOnRoads;
		}

		if (pedestrianRegistration != null) {
			var walkWayStats = GetStatsForRoadType((int)RoadType.Walkway);
			// Pedestrians and boats each get one per 8 units of their area, using integer
			// division.
			pedestrianRegistration.PreferredCount = (walkWayStats.Area / 8);
		}

		if (boatRegistration != null) {
			var riverStats = GetStatsForRoadType((int)RoadType.River);
			boatRegistration.PreferredCount = (riverStats.Area / 8);
		}

		if (trainRegistration != null) {
			var railStats = GetStatsForRoadType((int)RoadType.Rail);
			// Rail gets a single train once its area exceeds 10, and none otherwise.
			trainRegistration.PreferredCount = (railStats.Area > 10 ? 1 : 0);
		}
	}

	/// <summary>
	/// Only tiles named like a fire, hospital or police prefab can change the emergency-vehicle
	/// split, so other tiles trigger no recount.
	/// </summary>
	private bool IsTileInteresting(GridTile tile) {
		return IsTileInteresting(tile, fireDepartmentPrefabs) || IsTileInteresting(tile, hospitalPrefabs) || IsTileInteresting(tile, policeStationPrefabs);
	}

	private bool IsTileInteresting(GridTile tile, GameObject[] prefabs) {
		if (prefabs == null) {
			return false;
		}
		bool isInteresting = false;
		foreach(var prefab in prefabs) {
			// The match is an exact, case-sensitive comparison of the tile's name with the
			// prefab's name.
			if (tile.name.Equals(prefab.name)) {
				isInteresting = true;
				break;
			}
		}
		return isInteresting;
	}

	private int CountTilesLikePrefabs(GameObject[] prefabs) {
		var stats = CIGGameStats.Instance;
		int count = 0;
		if (prefabs != null) {
			foreach (var prefab in prefabs) {
				// Sums the game stats' NumberOf for each prefab name; a prefab listed twice is
				// counted twice.
				count += stats.NumberOf(prefab.name);
			}
		}
		return count;
	}

	private void OnChristmasSettingChanged(object sender, EventArgs args) {
		// Changes are ignored while island is null; otherwise counts are recomputed at once
		// instead of on the next frame.
		if (island == null) {
			return;
		}
		SetPreferredCounts();
		InitializeSantaCraft();
	}

	private CIGSantaCraft _santaCraft;

	/// <summary>
	/// Each call while Christmas is on instantiates a new craft and stores it in _santaCraft; when
	/// it is off, the stored craft is removed.
	/// </summary>
	private void InitializeSantaCraft() {
		if (santaCraftPrefab != null) {
			if (CIGSettings.Instance.IsChristmas) {
				var craft = GameObject.Instantiate(santaCraftPrefab) as GameObject;
  			_santaCraft = craft.GetComponent<CIGSantaCraft>();
				_santaCraft.Spawn(IsometricIsland.Current(this));
			} else if (_santaCraft != null) {
				// The craft is deactivated first so it disappears at once, since Destroy only
				// takes effect at the end of the frame.
				_santaCraft.gameObject.SetActive(false);
				GameObject.Destroy(_santaCraft.gameObject);
				_santaCraft = null;
			}
		}
	}
}

[Serializable]
public class CIGCashBalloon : CIGSpeechBalloon {

	public override void Start (CIGGameState state, CIGFeedbackManager feedbackManager) {
		base.Start (state, feedbackManager);
		this.type = CIGEnums.SpeechBaloonType.Cash;
	}

	public override void OnIconClicked (CIGFeedbackManager.VehicleWithMission vehicleWithMission) {
		int level = gameState.Level;
		// level/10 uses integer division with a floor of 1, and Unity's int Range excludes its
		// maximum. Level 5 gives 20 to 49; level 25 gives 40 to 99.
		var amount = UnityEngine.Random.Range(20 * Math.Max(1, level/10), 50 * Math.Max(1, level/10));
	    var rewards = new Currencies("Cash", (decimal)amount);

        gameState.EarnCurrencies(rewards);

		// The label is built from the Cash value read back from rewards and formatted with no
		// decimals.
		var labelText = Formatter.Instance.GameCurrency(rewards.GetValue("Cash"), 0);

		IconManager.Instance.Show(CIGEnums.PlingType.Cash_Green, labelText, vehicleWithMission.Vehicle.transform.position);
		base.OnIconClicked (vehicleWithMission);
	}
}

[Serializable]
public class CIGChristmasGiftBalloon : CIGSpeechBalloon {

	public override void Start (CIGGameState state, CIGFeedbackManager feedbackManager) {
		base.Start (state, feedbackManager);
		this.type = CIGEnums.SpeechBaloonType.Gift;
	}

	public override bool IsAvailable {
        get {
            // Offered only while Christmas is on and the CitizenGifts achievement is active; a
            // click credits ChristmasGifts.
            return (CIGSettings.Instance.IsChristmas && achievementManager.CitizenGifts.IsActive);
        }
    }

	public override void OnIconClicked (CIGFeedbackManager.VehicleWithMission vehicleWithMission) {
        achievementManager.ChristmasGifts.Add(1);
 		// Shows a gift pling labelled "1" at the vehicle, matching the single gift added above.
 		IconManager.Instance.Show(CIGEnums.PlingType.Gift, "1", vehicleWithMission.Vehicle.transform.position);
		base.OnIconClicked (vehicleWithMission);
	}
}
