using LanvoRix;
using UnityEngine;

/// <summary>
/// While destroying, demolishes the buildings and roads that are tapped.
/// </summary>
public class CIGDestroyer : MonoBehaviour
{
	public bool isDestroying;

	public void ClickedBuilding(Building building)
	{
		CIGBuilding cigBuilding = building as CIGBuilding;
		if (cigBuilding == null || cigBuilding.destructible)
		{
			GetComponent<CIGBuilder>().Vacate(building.Tile);
			building.Demolish();
		}
	}

	public void ClickedRoad(Road road)
	{
		GetComponent<CIGBuilder>().Vacate(road.GetComponent<GridTile>());
		Destroy(road.gameObject);
	}
}
