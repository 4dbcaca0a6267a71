using UnityEngine;


namespace LanvoRix
{
	/// <summary>
	/// Demolishes the buildings and roads tapped while it is destroying.
	/// </summary>
	public class Destroyer : MonoBehaviour
	{
		public bool isDestroying;

		public virtual void ClickedBuilding(Building building)
		{
		}

		public virtual void ClickedRoad(Road road)
		{
		}
	}
}
