using System.Collections.Generic;
using LanvoRix;
using UnityEngine;

/// <summary>
/// Places tiles on the island's grid. A building being placed is a preview that follows UpdateBuild, the overlay
/// showing the cells it would take (green where free, red where not); confirming pays its price and starts its
/// construction. In road mode the other tiles are hidden and a tap adds a road on a free cell, paying for it,
/// or removes the road that is there.
/// </summary>
public class CIGBuilder : MonoBehaviour
{
	public bool isBuilding;

	public bool isBuildingRoad;

	public bool tilesHidden;

	public GridTile currentTile;

	public static readonly Color FreeColor = new Color(0f, 1f, 0f, 0.5f);
	public static readonly Color TakenColor = new Color(1f, 0f, 0f, 0.5f);

	private GameObject roadPrefab;
	private GridIndex movingFrom = GridIndex.invalid;
	private readonly List<GridIndex> shownCells = new List<GridIndex>();

	private IsometricIsland Island
	{
		get { return IsometricIsland.Current(this); }
	}

	#region Cells

	public IEnumerable<GridIndex> Footprint(GridTile tile, GridIndex index)
	{
		GridSize size = tile.currentSize;
		for (int u = index.u - size.u + 1; u <= index.u; u++)
		{
			for (int v = index.v - size.v + 1; v <= index.v; v++)
			{
				yield return new GridIndex(u, v);
			}
		}
	}

	/// <summary>
	/// Whether every cell the tile would take at the index is on the grid, on unlocked land and free.
	/// </summary>
	public bool Fits(GridTile tile, GridIndex index)
	{
		CIGExpansions expansions = GetComponent<CIGExpansions>();
		foreach (GridIndex cell in Footprint(tile, index))
		{
			GridElement element = Island.grid[cell];
			if (element == null || (element.Tile != null && element.Tile != tile) || (expansions != null && !expansions.IsUnlocked(cell)))
			{
				return false;
			}
		}
		return true;
	}

	public void Occupy(GridTile tile)
	{
		foreach (GridIndex cell in Footprint(tile, tile.index))
		{
			Island.grid[cell].Tile = tile;
		}
	}

	public void Vacate(GridTile tile)
	{
		foreach (GridIndex cell in Footprint(tile, tile.index))
		{
			GridElement element = Island.grid[cell];
			if (element != null && element.Tile == tile)
			{
				element.Tile = null;
			}
		}
	}

	public GridTile Place(GameObject prefab, GridIndex index, bool mirrored)
	{
		GameObject placed = Instantiate(prefab, Island.grid.transform);
		placed.name = prefab.name;
		CIGBuilding building = placed.GetComponent<CIGBuilding>();
		if (building != null)
		{
			building.Prefab = prefab;
		}
		GridTile tile = placed.GetComponent<GridTile>();
		tile.mirrored = mirrored && tile.canMirror;
		tile.index = index;
		tile.UpdateTransform();
		return tile;
	}

	#endregion

	#region Buildings

	public void BeginBuilding(GameObject prefab)
	{
		Grid grid = Island.grid;
		Vector3 view = Island.islandCamera.transform.position;
		GridIndex centre = grid.ConvertIslandCoordinateToGridIndex(view);
		if (centre.isInvalid)
		{
			centre = new GridIndex(grid.Size.u / 2, grid.Size.v / 2);
		}
		currentTile = Place(prefab, centre, false);
		currentTile.status = GridTile.Status.Preview;
		GridIndex spot = FindSpot(currentTile, centre);
		isBuilding = true;
		UpdateBuild(spot.isInvalid ? centre : spot);
	}

	private GridIndex FindSpot(GridTile tile, GridIndex around)
	{
		int reach = Mathf.Max(Island.grid.Size.u, Island.grid.Size.v);
		for (int ring = 0; ring < reach; ring++)
		{
			for (int u = around.u - ring; u <= around.u + ring; u++)
			{
				for (int v = around.v - ring; v <= around.v + ring; v++)
				{
					GridIndex index = new GridIndex(u, v);
					if ((Mathf.Abs(u - around.u) == ring || Mathf.Abs(v - around.v) == ring) && Fits(tile, index))
					{
						return index;
					}
				}
			}
		}
		return GridIndex.invalid;
	}

	public void UpdateBuild(GridIndex index)
	{
		if (!isBuilding || index.isInvalid)
		{
			return;
		}
		currentTile.index = index;
		currentTile.UpdateTransform();
		ShowFootprint();
	}

	/// <summary>
	/// Picks up a placed tile to move it, as a preview is moved.
	/// </summary>
	public void BeginMoving(GridTile tile)
	{
		Vacate(tile);
		movingFrom = tile.index;
		tile.status = GridTile.Status.Moving;
		currentTile = tile;
		isBuilding = true;
		UpdateBuild(tile.index);
	}

	/// <summary>
	/// Places the preview where it fits and pays for it (a moved tile just stays); false leaves it to be moved.
	/// </summary>
	public bool ConfirmBuilding()
	{
		if (!Fits(currentTile, currentTile.index))
		{
			return false;
		}
		if (!movingFrom.isInvalid)
		{
			PutDown();
			return true;
		}
		CIGBuilding building = currentTile.GetComponent<CIGBuilding>();
		Currencies price = building.PurchasePrice;
		if (CIGGameState.Instance.SpendCurrencies(price.WithoutXPCurrency(), true, null))
		{
			CIGGameState.Instance.EarnCurrencies(new Currencies("XP", price.GetValue("XP")));
			Occupy(currentTile);
			currentTile.status = GridTile.Status.Created;
			building.StartConstruction();
			currentTile = null;
		}
		EndBuilding();
		return true;
	}

	public void FlipBuilding()
	{
		currentTile.mirrored = currentTile.canMirror && !currentTile.mirrored;
		UpdateBuild(currentTile.index);
	}

	private void PutDown()
	{
		Occupy(currentTile);
		currentTile.status = GridTile.Status.Created;
		currentTile = null;
		movingFrom = GridIndex.invalid;
		EndBuilding();
	}

	/// <summary>
	/// Ends placing: a preview that was not placed goes, a moved tile goes back where it was.
	/// </summary>
	public void EndBuilding()
	{
		if (currentTile != null && !movingFrom.isInvalid)
		{
			currentTile.index = movingFrom;
			currentTile.UpdateTransform();
			PutDown();
			return;
		}
		if (currentTile != null)
		{
			Destroy(currentTile.gameObject);
			currentTile = null;
		}
		isBuilding = false;
		ShowFootprint();
	}

	private void ShowFootprint()
	{
		GridOverlay overlay = Island.grid.GetComponent<GridOverlay>();
		foreach (GridIndex cell in shownCells)
		{
			overlay.SetColor(cell, GridOverlay.TransparentColor);
		}
		shownCells.Clear();
		if (isBuilding)
		{
			Color color = Fits(currentTile, currentTile.index) ? FreeColor : TakenColor;
			foreach (GridIndex cell in Footprint(currentTile, currentTile.index))
			{
				if (Island.grid[cell] != null)
				{
					overlay.SetColor(cell, color);
					shownCells.Add(cell);
				}
			}
		}
	}

	#endregion

	#region Roads

	public void BeginRoads(GameObject prefab)
	{
		roadPrefab = prefab;
		isBuildingRoad = true;
		tilesHidden = true;
		foreach (GridTile tile in Island.grid.GetComponentsInChildren<GridTile>())
		{
			tile.hidden = tile.GetComponent<Road>() == null;
		}
	}

	public void UpdateRoad(GridIndex index)
	{
		GridTile there = Island.grid[index].Tile;
		if (there != null && there.GetComponent<Road>() != null)
		{
			Vacate(there);
			Destroy(there.gameObject);
		}
		else if (there == null)
		{
			GridTile road = Place(roadPrefab, index, false);
			if (Fits(road, index) && CIGGameState.Instance.SpendCurrencies(new Currencies("Cash", road.GetComponent<Road>().cashPrice), true, null))
			{
				Occupy(road);
				road.status = GridTile.Status.Created;
			}
			else
			{
				Destroy(road.gameObject);
			}
		}
	}

	public void EndRoads()
	{
		foreach (GridTile tile in Island.grid.GetComponentsInChildren<GridTile>())
		{
			tile.hidden = false;
		}
		isBuildingRoad = false;
		tilesHidden = false;
	}

	#endregion
}
