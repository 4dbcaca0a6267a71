/*
 * Fills a purchase popup with a title, body text and building icon, and passes the build click to
 * BuyBuildingPopupState.
 */
using UnityEngine;

public class BuyBuildingPopupView : PopupBaseView 
{
	public UILabel TitleLabel;
	public UILabel InfoLabel;
	public UI2DSprite BuildingSprite;
	public UICenteredContainer Container;
	public UIEncapsulate[] Scalers;
	
	CIGBuilding building;
	int iconWidth;
	int iconHeight;

	public override void Init()
	{
		base.Init();
		// The sprite's starting size becomes the bounding box for every icon given to SetInfo, so
		// Init has to run before SetInfo.
		iconWidth = BuildingSprite.width;
		iconHeight = BuildingSprite.height;
	}

	public void SetInfo(string title, string body, Sprite icon)
	{
		TitleLabel.text = title;
		InfoLabel.text = body;
		Rect scaledSize = CIGUtilities.ScaleSprite(new Rect(0,0,iconWidth,iconHeight),icon);
		BuildingSprite.sprite2D = icon;
		BuildingSprite.width = Mathf.RoundToInt(scaledSize.width);
		BuildingSprite.height = Mathf.RoundToInt(scaledSize.height);
		// The layout is re-run so the containers fit the new text and icon size.
		UpdateContainer();
	}

	void UpdateContainer()
	{
		Container.enabled = true;
		Container.Reposition();
		for(int i = 0; i < Scalers.Length; i++)
		{
			Scalers[i].enabled = true;
			Scalers[i].Reposition();
		}
	}

	public void OnBuildClicked()
	{
		((BuyBuildingPopupState)this.State).BuyBuilding();
	}

}
