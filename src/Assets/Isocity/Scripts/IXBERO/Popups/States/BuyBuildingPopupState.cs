/*
 * Shows the building held in the static BuildingToBuy and starts placing it on the island when it
 * is bought. Init finds the CityIsland on the root "/Island" object. Enter reads the static field,
 * so it must be set before the popup opens.
 */
using UnityEngine;
using IXBERO.Core;
using LanvoRix;
using LanvoRix.Tracking;

public class BuyBuildingPopupState : PopupBaseState {

	public static CIGBuilding BuildingToBuy;
	CityIsland island = null;

	public BuyBuildingPopupState()
	{
	}

	public override void Init ()
	{
		base.Init ();
		GameObject islandObject = GameObject.Find("/Island");
		if(islandObject != null)
		{
			island = islandObject.GetComponent<CityIsland>();
		}
    }


	public override void Enter (State oldState)
	{
		base.Enter (oldState);
		SetBuildingToBuy(BuildingToBuy);
    }

    public void SetBuildingToBuy(CIGBuilding building)
    {
        bool doesConsumeEnergy;
        bool doesConsumeDayLight;
        string userInformation = building.InfoText(out doesConsumeEnergy, out doesConsumeDayLight);

        ((BuyBuildingPopupView)View).SetInfo(building.LocalName, userInformation, building.GetComponent<SpriteRenderer>().sprite);
    }

	public void BuyBuilding()
	{
		// SuppressQueue stays true across the close and StartBuilding. It is reset only if it was
		// false before, so an outer caller's suppression is kept.
		bool oldValue = PopupManager.Instance.SuppressQueue;
		PopupManager.Instance.SuppressQueue = true;
		PopupManager.Instance.CloseRecursive(true);
		island.StartBuilding(BuildingToBuy.Prefab);
		if (!oldValue)
		{
			PopupManager.Instance.SuppressQueue = false;
		}
    }
}
