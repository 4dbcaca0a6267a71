using System;
using LanvoRix;
using LanvoRix.Ads;
using UnityEngine;

/// <summary>
/// The popup of a building the player tapped: its info, and what can be done with it now: activate, upgrade,
/// relocate, demolish, or finish its construction or upgrade at once for gold, cash or a video.
/// </summary>
public class BuildingPopupState : PopupBaseState
{
	public int videoRewardsPerHour = 3;
	public int minutesBetweenVideos = 5;

	private CIGBuilding building;

	public override void Init()
	{
		base.Init();
		Singleton<VideoRewards2Manager>.Instance.Initialise(TimeSpan.FromHours(1), videoRewardsPerHour, TimeSpan.FromMinutes(minutesBetweenVideos));
	}

	public CIGBuilding Building
	{
		get { return building; }
		set
		{
			building = value;
			BuildingPopupView view = (BuildingPopupView)View;
			bool consumesEnergy, consumesDaylight;
			string info = building.InfoText(out consumesEnergy, out consumesDaylight);
			view.UpdateInfo(building);
			view.SetSpeedupState(building.State == BuildingState.Constructing || building.IsUpgrading, ref info);
			view.SetInfo(info);
			view.SetSprite(building.GetComponent<SpriteRenderer>().sprite);
		}
	}

	public void ActivateBuilding()
	{
		ClosePopup();
		building.Activate();
	}

	public void DestroyBuilding()
	{
		ClosePopup();
		IsometricIsland.Current(building).destroyer.ClickedBuilding(building);
	}

	public void RelocateBuilding()
	{
		ClosePopup();
		((CityIsland)IsometricIsland.Current(building)).StartMoving(building.Tile);
	}

	public void UpgradeBuilding()
	{
		CIGGameState.Instance.SpendCurrencies(building.UpgradePrice, true, (spent, price) =>
		{
			if (spent)
			{
				building.StartUpgrade();
			}
		});
		ClosePopup();
	}

	public void SpeedupGold()
	{
		Speedup(new Currencies("Gold", building.SpeedupCostGold));
	}

	public void SpeedupCash()
	{
		Speedup(new Currencies("Cash", building.SpeedupCostCash));
	}

	private void Speedup(Currencies price)
	{
		CIGBuilding speeding = building;
		CIGGameState.Instance.SpendCurrencies(price, true, (spent, paid) =>
		{
			if (spent)
			{
				speeding.SpeedUp(speeding.TimeLeft);
			}
		});
		ClosePopup();
	}

	/// <summary>
	/// Plays a rewarded video; a video watched to the end finishes the upgrade.
	/// </summary>
	public void SpeedupVideo()
	{
		CIGBuilding speeding = building;
		DefaultVideoManager videos = Singleton<DefaultVideoManager>.Instance;
		DefaultVideoManager.VideoWatchedDelegate watched = null;
		watched = (fullView, reward) =>
		{
			videos.VideoWatchedEvent -= watched;
			if (fullView)
			{
				Singleton<VideoRewards2Manager>.Instance.OnVideoWatched();
				speeding.SpeedUp(speeding.UpgradeTimeLeft);
			}
		};
		videos.VideoWatchedEvent += watched;
		ClosePopup();
		videos.ShowVideo();
	}
}
