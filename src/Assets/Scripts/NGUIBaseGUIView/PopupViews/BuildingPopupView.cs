/*
 * Shows a building's title, icon and action buttons, and forwards button clicks to
 * BuildingPopupState. UpdateInfo stores the building that SetSpeedupState later reads, so it must
 * be called first. SetSpeedupState then chooses between the normal actions and the speedup
 * options. SetInfo and UpdateInfo re-run the layout after content changes.
 */
using UnityEngine;
using LanvoRix;
using LanvoRix.Ads;
public class BuildingPopupView : PopupBaseView 
{
	public UILabel InfoLabel;
	public UILabel TitleLabel;
	public UIButton ActivateButton;
	public UIButton UpgradeButton;
	public UIButton RelocateButton;
	public UIButton DestroyButton;
	public UIButton SpeedupCashButton;
	public UIButton SpeedupGoldButton;
	public UI2DSprite BuildingSprite;
	public UICenteredContainer Container;
	public UIEncapsulate[] Scalers;
	public UIButton SpeedupVideoButton;
	
	/// <summary>
	/// Sprite size captured in Init, used as the box that every icon passed to SetSprite is scaled
	/// into.
	/// </summary>
	int iconWidth;
	int iconHeight;
	CIGBuilding building;
	public override void Init()
	{
		base.Init();
		iconWidth = BuildingSprite.width;
		iconHeight = BuildingSprite.height;
	}
	
	public void UpdateInfo(CIGBuilding building)
	{
		SetTitle(building.LocalName);
		ActivateButton.gameObject.SetActive(!building.Activated);
		UpgradeButton.gameObject.SetActive(building.Activated);
		this.building = building;
		UpdateContainer();
	}
	
	public void SetSpeedupState(bool speedupState, ref string info)
	{
		// While a speedup is shown, the activate, upgrade, relocate and destroy buttons are all
		// hidden.
		ActivateButton.gameObject.SetActive(!speedupState && building.CanActivate && !building.IsUpgrading);
		if(building is CIGTradingCenter)
		{
			// Trading centers can be upgraded whenever they are below maximumLevel, instead of
			// going by CanUpgrade.
			UpgradeButton.gameObject.SetActive(!speedupState && !building.CanActivate && building.CurrentLevel < building.maximumLevel);
		}
		else
		{
			UpgradeButton.gameObject.SetActive(!speedupState && !building.CanActivate && building.CanUpgrade);
		}
		RelocateButton.gameObject.SetActive(!speedupState && !building.CanActivate && building.movable);
		DestroyButton.gameObject.SetActive(!speedupState && building.destructible);
		// The video button replaces both paid buttons only when an upgrade has at most 1800 left,
		// costs at most 1 gold and a video reward can be shown now. Otherwise the gold and cash
		// prices are appended to the caller's info text.
		if(speedupState && building.IsUpgrading && building.UpgradeTimeLeft <= 1800 &&
		   building.SpeedupCostGold <= 1.0m && Singleton<VideoRewards2Manager>.Instance.CanGetVideoRewardNow() && Singleton<DefaultVideoManager>.Instance.VideoAvailable)
		{
			SpeedupGoldButton.gameObject.SetActive(false);
			SpeedupCashButton.gameObject.SetActive(false);
			SpeedupVideoButton.gameObject.SetActive(true);
		}
		else
		{
			SpeedupGoldButton.gameObject.SetActive(speedupState);
			SpeedupCashButton.gameObject.SetActive(speedupState);
			SpeedupVideoButton.gameObject.SetActive(false);
			if(speedupState)
				info = info + string.Format(Localization.Get("building_speedup_diamonds_or_cash"), Formatter.Instance.GameCurrency(building.SpeedupCostGold), Formatter.Instance.GameCurrency(building.SpeedupCostCash));
		}
	}
	
	public void SetTitle(string text)
	{
		TitleLabel.text = text;
	}
	public void SetInfo(string text)
	{
		InfoLabel.text = text;
		UpdateContainer();
	}
	public void SetSprite(Sprite sprite)
	{
		Rect scaledSize = CIGUtilities.ScaleSprite(new Rect(0,0,iconWidth,iconHeight),sprite);
		BuildingSprite.sprite2D = sprite;
		BuildingSprite.width = Mathf.RoundToInt(scaledSize.width);
		BuildingSprite.height = Mathf.RoundToInt(scaledSize.height);
	}
	
	void UpdateContainer()
	{
		// Each component is enabled before Reposition so it recomputes its layout for the changed
		// text.
		Container.enabled = true;
		Container.Reposition();
		for(int i = 0; i < Scalers.Length; i++)
		{
			Scalers[i].enabled = true;
			Scalers[i].Reposition();
		}
	}
	
	public void OnDestroyClicked()
	{
		// Clicks arriving after the popup has closed are ignored, so a late click cannot act on
		// the building again.
		if(!this.PopupState.Closed)
			((BuildingPopupState)this.State).DestroyBuilding();
	}
	
	public void OnRelocateClicked()
	{
		if(!this.PopupState.Closed)
			((BuildingPopupState)this.State).RelocateBuilding();
	}
	
	public void OnUpgradeClicked()
	{
		if(!this.PopupState.Closed)
			((BuildingPopupState)this.State).UpgradeBuilding();
	}
	public void OnSpeedupGoldClicked()
	{
		if(!this.PopupState.Closed)
			((BuildingPopupState)this.State).SpeedupGold();
	}
	public void OnSpeedupCashClicked()
	{
		if(!this.PopupState.Closed)
			((BuildingPopupState)this.State).SpeedupCash();
	}
	
	public void OnSpeedupVideoClicked()
	{
		if(!this.PopupState.Closed)
			((BuildingPopupState)this.State).SpeedupVideo();
	}
}
