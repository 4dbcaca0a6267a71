using System;
using System.Collections.Generic;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The island's land in square blocks of cells: some are open from the start, the others are bought one by one,
/// each next one costing more (CIGVariables' factor for expansion costs).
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
		return (block.U < startBlocks && block.V < startBlocks) || Bought.Contains(block.U + "," + block.V);
	}

	public void UnlockBlock(ExpansionBlock block, Currencies spent)
	{
		if (!block.Unlocked)
		{
			Bought.Add(block.U + "," + block.V);
		}
	}
}
