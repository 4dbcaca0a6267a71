using UnityEngine;


namespace LanvoRix
{
	/// <summary>
	/// An isometric grid of diamond cells whose tiles are its children. Cell (0, 0) has its top corner at the
	/// grid's origin; u runs right-down and v left-down, as GridOverlay draws it. Depth runs from zFar at the
	/// top corner to zNear at the bottom one, so that lower cells are drawn in front.
	/// </summary>
	public class Grid : MonoBehaviour
	{
		public int sizeU = 40;

		public int sizeV = 40;

		public Vector2 elementSize = new Vector2(2f, 1f);

		public float zNear = -10f;

		public float zFar = 10f;

		public float zRoadOffset = 0.5f;

		private GridElement[,] _elements;

		public GridSize Size
		{
			get { return new GridSize(sizeU, sizeV); }
		}

		/// <summary>
		/// The cell at the index, or null outside the grid.
		/// </summary>
		public GridElement this[GridIndex index]
		{
			get
			{
				if (index.u < 0 || index.v < 0 || index.u >= sizeU || index.v >= sizeV)
				{
					return null;
				}
				if (_elements == null)
				{
					_elements = new GridElement[sizeU, sizeV];
					for (int u = 0; u < sizeU; u++)
					{
						for (int v = 0; v < sizeV; v++)
						{
							GridPoint bottom;
							bottom.u = u + 1;
							bottom.v = v + 1;
							_elements[u, v] = new GridElement(this, GetPositionForGridPoint(bottom));
						}
					}
				}
				return _elements[index.u, index.v];
			}
		}

		public Vector2 GetPositionForGridPoint(GridPoint point)
		{
			return new Vector2((point.u - point.v) * elementSize.x * 0.5f, -(point.u + point.v) * elementSize.y * 0.5f);
		}

		public float GetZForGridPoint(GridPoint point)
		{
			return zFar + (zNear - zFar) * (point.u + point.v) / (sizeU + sizeV);
		}

		/// <summary>
		/// The cell under a position in the island's (world) space, or an invalid index outside the grid.
		/// </summary>
		public GridIndex ConvertIslandCoordinateToGridIndex(Vector2 position)
		{
			Vector2 local = position - (Vector2)transform.position;
			float x = local.x / elementSize.x;
			float y = local.y / elementSize.y;
			GridIndex index = new GridIndex(Mathf.FloorToInt(x - y), Mathf.FloorToInt(-x - y));
			return index.u < 0 || index.v < 0 || index.u >= sizeU || index.v >= sizeV ? GridIndex.invalid : index;
		}
	}
}
