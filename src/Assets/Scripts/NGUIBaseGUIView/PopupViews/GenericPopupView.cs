/*
 * Configures a general message popup from an optional icon, title, body and two button texts,
 * hiding each part whose text is empty or null or whose icon is null. Green, red and close clicks
 * are forwarded to GenericPopupState. The black overlay only closes the popup when UpdateInfo
 * marked it dismissable and the state also allows overlay dismissal.
 */
using UnityEngine;

public class GenericPopupView : PopupBaseView 
{
	public UIButton greenButton;
	public UIButton redButton;
	public UIButton closeButton;
	public UILabel bodyLabel;
	public UILabel titleLabel;
	public UI2DSprite iconSprite;
	public UISprite nguiSprite;
	public UIGridPivot Grid;
	public UICenteredContainer BodyContainer;
	public UIEncapsulate BackgroundScaler;

	/// <summary>
	/// Box that both kinds of icon are scaled to fit into.
	/// </summary>
	Rect maxSize = new Rect(0,0,220,220);

	public bool Dismissable { get; private set; }

	public override void OnBlackOverlayClicked()
	{
		if (Dismissable && (this.State as GenericPopupState).overlayDismisses)
			base.OnBlackOverlayClicked();
	}

	public void OnGreenButtonClicked()
	{
		if (!this.PopupState.Closed)
			((GenericPopupState)(this.State)).GreenButton();
	}

	public void OnRedButtonClicked()
	{
		if (!this.PopupState.Closed)
			((GenericPopupState)(this.State)).RedButton();
	}

	/// <summary>
	/// The state's CloseButton runs before the base close behaviour.
	/// </summary>
	public override void OnCloseClicked()
	{
		((GenericPopupState)(this.State)).CloseButton();
		base.OnCloseClicked();
	}

	public void UpdateInfo(string nguiIcon, Sprite icon, string title, string bodytext, string greentext, string redtext, bool dismissable)
	{
		Dismissable = dismissable;

		titleLabel.cachedGameObject.SetActive(!string.IsNullOrEmpty(title));
		titleLabel.text = title;
		bodyLabel.text = bodytext;
		// Body text is centred when there is no icon of either kind, and left-aligned beside an
		// icon otherwise.
		bodyLabel.pivot = string.IsNullOrEmpty(nguiIcon) && icon == null ? UIWidget.Pivot.Center : UIWidget.Pivot.Left;
		
		if(!string.IsNullOrEmpty(nguiIcon))
		{
			nguiSprite.spriteName = nguiIcon;
			if(nguiSprite.GetAtlasSprite() == null)
			{
				// A missing atlas entry is only logged; the sprite keeps its previous size and is
				// still shown.
				Debug.LogError("Sprite " + nguiIcon + " is not added to the atlas");
			}
			else
			{
				UISpriteData atlasSprite = nguiSprite.GetAtlasSprite();
				// Padding is added so the whole sprite frame is fitted. For example, a 100-wide
				// sprite with 2 padding on each side is fitted as 104.
				int width = atlasSprite.width + atlasSprite.paddingLeft + atlasSprite.paddingRight;
				int height = atlasSprite.height + atlasSprite.paddingTop + atlasSprite.paddingBottom;
				
				Rect scaledSize = CIGUtilities.KeepRectInsideBoundsWhileKeepingAspectRatio(maxSize,new Rect(0,0,width,height));
				nguiSprite.width = (int)scaledSize.width;
				nguiSprite.height = (int)scaledSize.height;
			}
		}
		nguiSprite.cachedGameObject.SetActive(!string.IsNullOrEmpty(nguiIcon));

		if(icon != null)
		{
			iconSprite.sprite2D = icon;
			Rect scaledSize = CIGUtilities.ScaleSprite(maxSize,icon);
			iconSprite.width = Mathf.RoundToInt(scaledSize.width);
			iconSprite.height = Mathf.RoundToInt(scaledSize.height);
		}
		iconSprite.cachedGameObject.SetActive(icon != null);
		greenButton.gameObject.SetActive(!string.IsNullOrEmpty(greentext));
		if(!string.IsNullOrEmpty(greentext))
		{
			UILabel label = greenButton.GetComponentInChildren<UILabel>();
			label.text = greentext;
		}
		redButton.gameObject.SetActive(!string.IsNullOrEmpty(redtext));
		if(!string.IsNullOrEmpty(redtext))
		{
			UILabel label = redButton.GetComponentInChildren<UILabel>();
			label.text = redtext;
		}
		// The close button appears only for dismissable popups.
		closeButton.gameObject.SetActive(dismissable);
		
		// Layout runs after all visibility changes: the button grid first, then the body, then the
		// background around them.
		Grid.enabled = true;
		Grid.Reposition();
		BodyContainer.enabled = true;
		BodyContainer.Reposition();
		BackgroundScaler.Reposition();
	}
}
