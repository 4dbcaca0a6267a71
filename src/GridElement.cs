using UnityEngine;


namespace LanvoRix
{
	/// <summary>
	/// One cell of a grid: the tile on it, if any, and the cell's bottom corner in the grid's local space,
	/// where a tile that ends on this cell stands.
	/// </summary>
	public class GridElement
	{
		public GridElement(Grid grid, Vector2 origin)
		{
			Grid = grid;
			Origin = origin;
		}

		public Grid Grid { get; private set; }

		public Vector2 Origin { get; private set; }

		public GridTile Tile { get; set; }
	}
}
