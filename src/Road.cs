using UnityEngine;


namespace LanvoRix
{
	/// <summary>
	/// A road: a one-cell GridTile that vehicles drive on, with the cash a piece costs.
	/// </summary>
	public class Road : MonoBehaviour
	{
		public int cashPrice = 10;

		public GridIndex gridIndex
		{
			get { return GetComponent<GridTile>().index; }
		}
	}
}
