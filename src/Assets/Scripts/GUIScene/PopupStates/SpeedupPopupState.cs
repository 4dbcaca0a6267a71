/*
 * Shows the timewarp popup with a gold price and duration chosen from the player's level. On
 * confirmation it spends the gold, records the purchase, starts the island speedup and closes.
 * Init must run first, since it fetches the game state and island components that Enter and
 * Confirm both use.
 */
using UnityEngine;

public class SpeedupPopupState : PopupBaseState
{
	private int cost;
	private int minutes;
	private CIGGameState gameState;
	private CityIsland island;
	
	public SpeedupPopupState()
	{
	}
	
	public override void Init()
	{
		base.Init();
		GameObject islandObject = GameObject.Find("/Island");
		gameState = islandObject.GetComponent<CIGGameState>();
		island = islandObject.GetComponent<CityIsland>();
	}
	
	public override void Enter(State oldState)
	{
		base.Enter(oldState);
		// Every level gets 2 gold for 15 minutes unless level-based settings are allowed. For
		// example, level 45 then gives 3 gold and 30 minutes, shown as "30:00".
		cost = 2;
		minutes = 15;
		if(IXBERO.Core.SingletonMonobehaviour<CIGVariables>.Instance.AllowDifferentTimewarpSettings)
		{
			int level = gameState.Level;
			if(level >= 20 && level < 40)
			{
				minutes = 20;
			}
			else if(level >= 40 && level < 60)
			{
				cost = 3;
				minutes = 30;
			}
			else if(level >= 60)
			{
				cost = 4;
				minutes = 45;
			}
		}
		SpeedupPopupView view = ((SpeedupPopupView)View);
		view.UpdateInfo(cost.ToString(),minutes.ToString()+":00");
	}
	
	public void Confirm()
	{
		// Only a successful spend tracks, starts 60 * minutes (1800 for 30) and closes; otherwise
		// the popup stays open.
		gameState.SpendCurrencies(new LanvoRix.Currencies("Gold", cost),true, (succes, spent) => {
			if(succes)
			{
				LanvoRix.Singleton<LanvoRix.Tracking.Trackers>.Instance.Track(new LanvoRix.Tracking.MinGold("Timewarp", cost, string.Format("{0}:00", minutes)));

				island.StartSpeedup(60*minutes);
				ClosePopup();
			}
		});
	}
	
	public void Cancel()
	{
		ClosePopup();
	}

}
