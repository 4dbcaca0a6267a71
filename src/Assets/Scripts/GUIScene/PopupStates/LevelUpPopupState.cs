using System.Collections.Generic;
using System.Linq;
using LanvoRix;
using UnityEngine;

/// <summary>
/// Shown when the player reaches a new level, once for each level reached: the buildings that level unlocks, or,
/// when it unlocks none, the gold it rewards.
/// </summary>
public class LevelUpPopupState : PopupBaseState
{
	public int goldReward = 1;

	private int level;

	public override void Init()
	{
		base.Init();
		CIGGameState.Instance.ValueChangedEvent += (key, oldValue, newValue) =>
		{
			if (key == CIGGameState.LevelKey)
			{
				int reached = (int)newValue;
				PopupManager.Instance.RequestPopup<LevelUpPopupState>(popup => popup.level = reached);
			}
		};
	}

	public override void Enter(State oldState)
	{
		base.Enter(oldState);
		LevelUpPopupView view = (LevelUpPopupView)View;
		string title = string.Format(Localization.Get("level_up"), level);
		List<CIGBuilding> unlocked = GameObject.Find("/Island").GetComponent<CityIsland>().tilePrefabs
			.Select(prefab => prefab.GetComponent<CIGBuilding>()).Where(b => b != null && b.unlockLevel == level).Take(2).ToList();
		if (unlocked.Count > 0)
		{
			CIGBuilding second = unlocked.Count > 1 ? unlocked[1] : null;
			view.ShowBuildings(title, Localization.Get("level_up_unlocked"), Icon(unlocked[0]), unlocked[0].LocalName, Icon(second), second != null ? second.LocalName : null);
		}
		else
		{
			CIGGameState.Instance.EarnCurrencies(new Currencies("Gold", goldReward));
			view.ShowCurrency(title, goldReward.ToString(), "Gold");
		}
	}

	private static Sprite Icon(CIGBuilding building)
	{
		return building == null ? null : building.GetComponent<SpriteRenderer>().sprite;
	}
}
