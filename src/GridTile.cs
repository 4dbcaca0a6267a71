/*
 * Component for an object placed on a grid: it holds a footprint size from the inspector, the cell
 * index it is anchored at, and a mirrored flag that swaps u and v. Status and hidden changes are
 * broadcast through SendMessage to other components on the same object, such as GridTileIcon. The
 * owning Grid is found by walking up the transform parents, and UpdateTransform uses it to place
 * the object at its cell with a depth taken from the footprint's middle. Awake validates the sizes
 * and caches the renderer and collider.
 */
using System;
using UnityEngine;


namespace LanvoRix
{
	public class GridTile: MonoBehaviour
	{
		#region Types

		public enum Status
		{
			None,
			Preview,
			Moving,
			Created,
			Destroyed
		}

		#endregion


		// Properties

		public GridTile.Status status
		{
			get { return _status; }
			set
			{
				if (value != _status)
				{
					var oldStatus = _status;
					_status = value;
					// Receivers get the previous status as argument; setting the same value sends
					// nothing.
					SendMessage("OnGridTileStatusChanged", oldStatus, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		public GridSize size
		{
			get { return _size; }
		}

		public GridSize currentSize
		{
			// Mirroring swaps the axes, e.g. a 3x1 tile occupies 1x3.
			get { return _mirrored ? new GridSize(_size.v, _size.u) : _size; }
		}

		public bool mirrored
		{
			get { return _mirrored; }
			set { _mirrored = value; }
		}

		public GridIndex index
		{
			get { return _index; }
			set { _index = value; }
		}
		
		#region Fields

		public bool canMirror = true;

		public bool canHide = true;

		public Vector3 offset = Vector3.zero;

		public int requiredGridType = 3;

		public int gridSizeU;

		public int gridSizeV;
		
		private GridTile.Status _status;
		
		private GridSize _size;
		
		private bool _mirrored;

		private GridIndex _index;

		private bool _hidden;
		
		#endregion
		

		public bool hidden
		{
			get { return _hidden; }
			set
			{
				if (!canHide)
				{
					// When hiding is not allowed, any request is turned into visible.
					value = false;
				}
				if (value != _hidden)
				{
					_hidden = value;
					if (Renderer != null)
					{
						Renderer.enabled = !_hidden;
					}
					if (Collider2D != null)
					{
						Collider2D.enabled = !_hidden;
					}
					SendMessage("OnGridTileHiddenChanged", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		public Renderer Renderer
		{
			get;
			private set;
		}

		public Collider2D Collider2D
		{
			get;
			private set;
		}

		public GridPoint middle
		{
			get
			{
				var size = currentSize;
				GridPoint point;
				// Example: index (5,5) with current size 2x3 gives middle (5, 4.5).
				point.u = _index.u + 1 - size.u * 0.5f;
				point.v = _index.v + 1 - size.v * 0.5f;
				return point;
			}
		}

		public Grid grid
		{
			get
			{
				Grid grid = null;
				var parent = transform;
				// Starts at this object's own transform and returns null when no ancestor has a
				// Grid.
				while (parent != null && (grid = parent.gameObject.GetComponent<Grid>()) == null)
				{
					parent = parent.parent;
				}
				return grid;
			}
		}

		public GridElement element
		{
			get
			{
				var grid = this.grid;
				// Null when the tile is not under any Grid.
				return grid != null ? grid[_index] : null;
			}
		}


		#region Methods

		public void UpdateTransform()
		{
			var grid = this.grid;
			// Requires a Grid ancestor and a valid index, as neither is checked here.
			var localPosition = offset + (Vector3)grid[_index].Origin;
			var middle = this.middle;
			localPosition.z = grid.GetZForGridPoint(middle);
			if (GetComponent<Road>() != null)
			{
				// Road tiles get the grid's extra depth offset on top of the middle-based z.
				localPosition.z += grid.zRoadOffset;
			}
			var localScale = Vector3.one;
			if (_mirrored)
			{
				// Mirroring is done by flipping the x scale, which matches the swapped u/v in
				// currentSize.
				localScale.x = -localScale.x;
			}
			transform.localPosition = localPosition;
			transform.localScale = localScale;
		}

		#endregion

		
		void Awake()
		{
			// Make sure every GridTile has a size setting.
			if (gridSizeU <= 0 || gridSizeV <= 0)
			{
				// The exception names the first field that fails.
				throw new ArgumentException("A tile's grid sizes must be larger than 0.", gridSizeU <= 0 ? "gridSizeU" : "gridSizeV");
			}

			// Initialize member values.
			_status = Status.None;
			_size.u = gridSizeU;
			_size.v = gridSizeV;
			_mirrored = false;
			// Stays invalid until the tile is given a cell.
			_index = GridIndex.invalid;
			_hidden = false;

			// Get a renderer and keep a reference to it.
			Renderer = GetComponent<Renderer>();

			// Get a collider and keep a reference to it.
			Collider2D = GetComponent<Collider2D>();
		}

	}

}
