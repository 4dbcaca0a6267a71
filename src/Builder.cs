using UnityEngine;


namespace LanvoRix
{
	/// <summary>
	/// Places tiles on the island's grid: a building being placed, or roads in road mode.
	/// </summary>
	public class Builder : MonoBehaviour
	{
		public bool isBuilding;

		public bool isBuildingRoad;

		public bool tilesHidden;

		public GridTile currentTile;

		public virtual void UpdateBuild(GridIndex index)
		{
		}

		public virtual void UpdateRoad(GridIndex index)
		{
		}
	}
}
