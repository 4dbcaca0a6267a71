using System;
using System.Collections.Generic;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The island's land in square blocks of cells: some are open from the start, the others are bought one by one,
/// each next one costing more (CIGVariables' factor for expansion costs). Each locked block has a blank sign over its
/// land whose tap offers the block for sale; it goes when the block is bought.
/// </summary>
public class CIGExpansions : MonoBehaviour
{
	private const string StorageKey = "expansions";

	public class ExpansionBlock
	{
		private readonly CIGExpansions owner;

		public ExpansionBlock(CIGExpansions owner, int u, int v)
		{
			this.owner = owner;
			U = u;
			V = v;
		}

		public int U { get; private set; }
		public int V { get; private set; }

		/// <summary>
		/// The block as the saved game lists it, "U,V".
		/// </summary>
		internal string Key
		{
			get { return U + "," + V; }
		}

		public bool Unlocked
		{
			get { return owner.IsUnlocked(this); }
		}

		/// <summary>
		/// The block's price in cash, or in the gold that is worth.
		/// </summary>
		public Currencies CalculatePrice()
		{
			CIGVariables variables = CIGVariables.Instance;
			decimal cash = Math.Round(owner.baseCashPrice * (decimal)Math.Pow((double)variables.FactorForExpansionCostsCash, owner.Bought.Count));
			return new Currencies("Cash", cash) + new Currencies("Gold", variables.TranslateCashToGold(cash));
		}
	}

	public int blockSize = 10;
	public int baseCashPrice = 5000;
	public int startBlocks = 2;

	private readonly Dictionary<string, GameObject> signs = new Dictionary<string, GameObject>();

	private List<object> Bought
	{
		get
		{
			Dictionary<string, object> saved = Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey);
			if (!saved.ContainsKey("bought"))
			{
				saved["bought"] = new List<object>();
			}
			return (List<object>)saved["bought"];
		}
	}

	void Start()
	{
		Grid grid = IsometricIsland.Current(this).grid;
		for (int u = 0; u * blockSize < grid.sizeU; u++)
		{
			for (int v = 0; v * blockSize < grid.sizeV; v++)
			{
				ExpansionBlock block = new ExpansionBlock(this, u, v);
				if (!block.Unlocked)
				{
					signs[block.Key] = Sign(grid, block);
				}
			}
		}
	}

	/// <summary>
	/// A blank sign over the block's land, with a collider inside its diamond; a tap opens the block's buy popup.
	/// </summary>
	private GameObject Sign(Grid grid, ExpansionBlock block)
	{
		GameObject sign = new GameObject("Expansion " + block.Key);
		sign.transform.SetParent(transform);
		GridPoint middle;
		middle.u = (block.U + 0.5f) * blockSize;
		middle.v = (block.V + 0.5f) * blockSize;
		Vector3 position = grid.transform.position + (Vector3)grid.GetPositionForGridPoint(middle);
		position.z = grid.transform.position.z + grid.zFar;
		sign.transform.position = position;
		Vector2 size = grid.elementSize * blockSize;
		sign.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D((int)(size.x * 100f), (int)(size.y * 100f)), new Rect(0f, 0f, size.x * 100f, size.y * 100f), new Vector2(0.5f, 0.5f), 100f);
		sign.AddComponent<BoxCollider2D>().size = size * 0.5f;
		Clickable.Instance(sign).OnClickEvent += clicked =>
		{
			if (PopupManager.IsAvailable && !PopupManager.Instance.IsOpen)
			{
				PopupManager.Instance.OpenPopup<BuyExpansionPopupState>().Block = block;
			}
		};
		return sign;
	}

	public ExpansionBlock BlockAt(GridIndex cell)
	{
		return new ExpansionBlock(this, cell.u / blockSize, cell.v / blockSize);
	}

	public bool IsUnlocked(GridIndex cell)
	{
		return IsUnlocked(BlockAt(cell));
	}

	private bool IsUnlocked(ExpansionBlock block)
	{
		return (block.U < startBlocks && block.V < startBlocks) || Bought.Contains(block.Key);
	}

	public void UnlockBlock(ExpansionBlock block, Currencies spent)
	{
		if (!block.Unlocked)
		{
			Bought.Add(block.Key);
		}
		GameObject sign;
		if (signs.TryGetValue(block.Key, out sign))
		{
			signs.Remove(block.Key);
			Sprite image = sign.GetComponent<SpriteRenderer>().sprite;
			Destroy(image.texture);
			Destroy(image);
			Destroy(sign);
		}
	}
}
