using System;
using LanvoRix;
using UnityEngine;

/// <summary>
/// One of the game's buildings: its name and info in the player's language, the level it is unlocked at, its price
/// (the cash and gold it costs and the XP it earns), the people living in it, whether it may be moved or
/// demolished, and what it costs to finish what it is constructing or upgrading now.
/// </summary>
public class CIGBuilding : HappinessBuilding, IHasNotification
{
	public string localNameKey;
	public string infoKey;
	public int unlockLevel;
	public int cashPrice;
	public int goldPrice;
	public int xpReward;
	public int people;
	public bool consumesEnergy;
	public bool consumesDaylight;
	public bool movable = true;
	public bool destructible = true;

	[SerializeField]
	private GameObject prefab;

	public string LocalName
	{
		get { return Localization.Get(localNameKey); }
	}

	public Currencies PurchasePrice
	{
		get { return new Currencies("Cash", cashPrice) + new Currencies("Gold", goldPrice) + new Currencies("XP", xpReward); }
	}

	/// <summary>
	/// The prefab the building was made from (the building itself when it is a prefab).
	/// </summary>
	public GameObject Prefab
	{
		get { return prefab != null ? prefab : gameObject; }
		set { prefab = value; }
	}

	/// <summary>
	/// The next level's price: the cash price by CIGVariables' factor for the level, the gold price by its factor for
	/// gold buildings.
	/// </summary>
	public Currencies UpgradePrice
	{
		get
		{
			CIGVariables variables = CIGVariables.Instance;
			return new Currencies("Cash", Math.Ceiling(cashPrice * (decimal)variables.UpgradeCostFactorPowerBuilding(CurrentLevel)))
				+ new Currencies("Gold", Math.Ceiling(goldPrice * (decimal)variables.UpgradeCostFactorGoldBuildings));
		}
	}

	public bool CanActivate
	{
		get { return State == BuildingState.Normal && !Activated; }
	}

	/// <summary>
	/// The seconds left of the construction or upgrade running now.
	/// </summary>
	public double TimeLeft
	{
		get { return Math.Max(ConstructionTimeLeft, UpgradeTimeLeft); }
	}

	/// <summary>
	/// One gold for every started five minutes left, at least one while anything is left.
	/// </summary>
	public decimal SpeedupCostGold
	{
		get { return TimeLeft > 0.0 ? Math.Max(1m, Math.Ceiling((decimal)TimeLeft / 300m)) : 0m; }
	}

	public decimal SpeedupCostCash
	{
		get
		{
			CIGVariables variables = CIGVariables.Instance;
			return Math.Ceiling(SpeedupCostGold * variables.GoldToCashRatio / 10m * (decimal)variables.FactorForSpeedupCostCash());
		}
	}

	void Start()
	{
		if (CIGLocalNotificationManager.IsAvailable)
		{
			CIGLocalNotificationManager.Instance.HasNotification(this);
		}
		Clickable.Instance(gameObject).OnClickEvent += clicked =>
		{
			if (Tile.status == GridTile.Status.Created && PopupManager.IsAvailable && !PopupManager.Instance.IsOpen)
			{
				OpenPopup();
			}
		};
	}

	/// <summary>
	/// What a tap on the building opens: its building popup.
	/// </summary>
	protected virtual void OpenPopup()
	{
		PopupManager.Instance.OpenPopup<BuildingPopupState>().Building = this;
	}

	void OnDestroy()
	{
		if (CIGLocalNotificationManager.IsAvailable)
		{
			CIGLocalNotificationManager.Instance.NoLongerHasNotification(this);
		}
	}

	/// <summary>
	/// The moment a running construction or upgrade is done.
	/// </summary>
	public PlannedNotification[] GetNotifications()
	{
		if (State == BuildingState.Constructing)
		{
			return new[] { new PlannedNotification(ConstructionTimeLeft, string.Format(Localization.Get("notification_built"), LocalName), true) };
		}
		if (IsUpgrading)
		{
			return new[] { new PlannedNotification(UpgradeTimeLeft, string.Format(Localization.Get("notification_upgraded"), LocalName), true) };
		}
		return new PlannedNotification[0];
	}

	public string InfoText(out bool consumesEnergy, out bool consumesDaylight)
	{
		consumesEnergy = this.consumesEnergy;
		consumesDaylight = this.consumesDaylight;
		return Localization.Get(infoKey);
	}
}
