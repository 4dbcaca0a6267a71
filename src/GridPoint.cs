namespace LanvoRix
{
	/// <summary>
	/// A point on a grid in cell units: cell (u, v) covers the points from (u, v) to (u + 1, v + 1).
	/// </summary>
	public struct GridPoint
	{
		public float u;
		public float v;

		public GridPoint(GridIndex index)
		{
			u = index.u;
			v = index.v;
		}
	}
}
