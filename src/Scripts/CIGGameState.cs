using System;
using System.Linq;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The player's saved game, on the island: the balance of Cash, Gold and XP, the level the XP has reached,
/// and the time played.
/// </summary>
public class CIGGameState : AbstractState<CIGGameState>
{
	public const string LevelKey = "Level";

	[SerializeField]
	private int startCash = 1000;
	[SerializeField]
	private int startGold = 10;

	[Persistent]
	private double secondsPlayed;
	private double sessionSeconds;

	protected override void OnNewGameState()
	{
		SetValue("Cash", (decimal)startCash);
		SetValue("Gold", (decimal)startGold);
		SetValue("XP", 0m);
		SetValue(LevelKey, 1);
	}

	protected override string GetStorageKey()
	{
		return "gameState";
	}

	protected override StorageLifecycle GetLifecycle()
	{
		return StorageLifecycle.Game;
	}

	private void Update()
	{
		secondsPlayed += Time.unscaledDeltaTime;
		sessionSeconds += Time.unscaledDeltaTime;
	}

	public int Level
	{
		get { return GetValue(LevelKey, 1); }
	}

	/// <summary>
	/// How far the XP has come from this level towards the next one, from 0 to 1.
	/// </summary>
	public float LevelProgress
	{
		get
		{
			decimal from = XpForLevel(Level);
			return Mathf.Clamp01((float)((GetValue("XP", 0m) - from) / (XpForLevel(Level + 1) - from)));
		}
	}

	/// <summary>
	/// The people living in the island's active buildings.
	/// </summary>
	public int Population
	{
		get
		{
			int population = 0;
			foreach (CIGBuilding building in IsometricIsland.Current(this).GetComponentsInChildren<CIGBuilding>())
			{
				population += building.Activated ? building.people : 0;
			}
			return population;
		}
	}

	public long TotalMinutesPlayed
	{
		get { return (long)(secondsPlayed / 60.0); }
	}

	public int MinutesPlayedInThisSession
	{
		get { return (int)(sessionSeconds / 60.0); }
	}

	/// <summary>
	/// Spends the price if the balance covers all of it; done hears whether it did and what was spent. When it doesn't
	/// and more currency may be offered, the popup that sells the missing currency is asked for.
	/// </summary>
	public bool SpendCurrencies(Currencies price, bool offerMoreCurrency, Action<bool, Currencies> done)
	{
		bool covered = true;
		foreach (string key in price.Keys)
		{
			covered &= GetValue(key, 0m) >= price.GetValue(key);
		}
		if (covered)
		{
			foreach (string key in price.Keys)
			{
				SetValue(key, GetValue(key, 0m) - price.GetValue(key));
			}
		}
		else if (offerMoreCurrency && PopupManager.IsAvailable)
		{
			FindObjectOfType<MoreCashGoldPopupState>().Currency = price.Keys.First(key => GetValue(key, 0m) < price.GetValue(key));
			PopupManager.Instance.RequestFirstPopup<MoreCashGoldPopupState>();
		}
		if (done != null)
		{
			done(covered, covered ? price : new Currencies());
		}
		return covered;
	}

	/// <summary>
	/// Adds to the balance; XP that reaches the next level raises the level.
	/// </summary>
	public void EarnCurrencies(Currencies earned)
	{
		foreach (string key in earned.Keys)
		{
			SetValue(key, GetValue(key, 0m) + earned.GetValue(key));
		}
		while (GetValue("XP", 0m) >= XpForLevel(Level + 1))
		{
			SetValue(LevelKey, Level + 1);
		}
	}

	/// <summary>
	/// The XP at which a level starts: 100 for level 2, 300 for level 3, 600 for level 4, and so on.
	/// </summary>
	private static decimal XpForLevel(int level)
	{
		double speed = CIGVariables.IsAvailable ? CIGVariables.Instance.FactorForUpLevellingSpeed : 1.0;
		return 50m * level * (level - 1) / (decimal)speed;
	}
}
