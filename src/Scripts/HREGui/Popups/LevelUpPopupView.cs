/*
 * Level-up popup with two modes. ShowBuildings shows a title, a subtitle and up to two building
 * slots, hiding any slot that lacks a sprite or text. ShowCurrency hides both slots and the
 * available label and shows a reward amount with a currency sprite. Init must run first, because
 * it records the size of the first icon as the box used to scale every building sprite.
 */
using UnityEngine;
using IXBERO.Core;

public class LevelUpPopupView : PopupBaseView
{
	#region Serializable Fields

	public UILabel TitleLabel;
	public UILabel SubtitleLabel;
    public UI2DSprite BuildingIcon1;
    public UILabel BuildingLabel1;
    public UI2DSprite BuildingIcon2;
    public UILabel BuildingLabel2;	
	public UIGridPivot Grid;
	
	public UILabel CurrencyLabel;
    public UISprite CurrencyIcon;
	
	public UILabel AvailableLabel;
	
	#endregion

	#region Member Fields
	
	private Vector2 iconCanvas;
	
	#endregion
	#region Unity Methods

	public override void Init()
	{
		base.Init();
		// The first icon's designed width and height become the box that all building sprites are
		// scaled into.
		iconCanvas = new Vector2(BuildingIcon1.width, BuildingIcon1.height);
	}

	#endregion

	public void ShowBuildings(string title, string subtitle, Sprite sprite1, string text1, Sprite sprite2, string text2)
	{
		TitleLabel.text = title;
		
		SubtitleLabel.text = subtitle;
		
		PrepareIcon(BuildingLabel1, BuildingIcon1, text1, sprite1);
		PrepareIcon(BuildingLabel2, BuildingIcon2, text2, sprite2);
		
		CurrencyLabel.text = string.Empty;
		CurrencyIcon.spriteName = string.Empty;
		
		AvailableLabel.cachedGameObject.SetActive(true);
		
		// The grid is enabled and repositioned so that hidden slots leave no gap.
		Grid.enabled = true;
		Grid.Reposition();
	}
	
	public void ShowCurrency(string title, string reward, string currency)
	{
		TitleLabel.text = title;
		
		SubtitleLabel.text = string.Empty;
		
		AvailableLabel.cachedGameObject.SetActive(false);
		
		PrepareIcon(BuildingLabel1, BuildingIcon1, null, null);
		PrepareIcon(BuildingLabel2, BuildingIcon2, null, null);
		
		CurrencyLabel.text = reward;
		CurrencyIcon.spriteName = currency;
		CurrencyIcon.MakePixelPerfect();
	}
	
	private void PrepareIcon(UILabel uilabel, UI2DSprite uisprite, string text, Sprite icon)
	{   
		// A slot is visible only when it has both a sprite and non-empty text. The icon's parent
		// object is toggled rather than the icon itself.
		bool visible = (icon != null && !string.IsNullOrEmpty(text));
		uisprite.cachedTransform.parent.gameObject.SetActive(visible);
		if (visible)
		{
			uilabel.text = text;
			uisprite.sprite2D = icon;
			
			// Scales the sprite into the recorded canvas rectangle and rounds the result to whole
			// widget pixels.
			Rect rect = CIGUtilities.ScaleSprite(new Rect(0, 0, iconCanvas.x, iconCanvas.y), icon);
			uisprite.width = Mathf.RoundToInt(rect.width);
			uisprite.height = Mathf.RoundToInt(rect.height);
		}
	}
}
