using UnityEngine;


namespace LanvoRix
{
	/// <summary>
	/// A road: a one-cell GridTile that vehicles drive on.
	/// </summary>
	public class Road : MonoBehaviour
	{
	}
}
