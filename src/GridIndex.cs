using System;


namespace LanvoRix
{
	/// <summary>
	/// The index of one cell of a grid: u runs right-down, v left-down.
	/// </summary>
	public struct GridIndex : IEquatable<GridIndex>
	{
		public int u;
		public int v;

		public GridIndex(int u, int v)
		{
			this.u = u;
			this.v = v;
		}

		public static GridIndex invalid
		{
			get { return new GridIndex(-1, -1); }
		}

		public bool isInvalid
		{
			get { return u < 0 || v < 0; }
		}

		public static bool operator ==(GridIndex a, GridIndex b)
		{
			return a.u == b.u && a.v == b.v;
		}

		public static bool operator !=(GridIndex a, GridIndex b)
		{
			return !(a == b);
		}

		public bool Equals(GridIndex other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is GridIndex && this == (GridIndex)obj;
		}

		public override int GetHashCode()
		{
			return u * 65536 + v;
		}

		public override string ToString()
		{
			return "(" + u + ", " + v + ")";
		}
	}
}
