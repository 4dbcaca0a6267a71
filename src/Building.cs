using UnityEngine;


namespace LanvoRix
{
	/// <summary>
	/// A building: a GridTile that is built, used and demolished.
	/// </summary>
	public class Building : MonoBehaviour
	{
	}
}
