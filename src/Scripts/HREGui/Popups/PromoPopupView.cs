/*
 * Promo popup that shows a game's promo image at its native pixel size and forwards image clicks
 * to the PromoPopupState to open the store.
 */
using System;
using IXBERO.Promo;
using UnityEngine;



public class PromoPopupView : PopupBaseView
{
	#region Serializable Fields
	
	[SerializeField] private UITexture promoImage = default(UITexture);
	
	#endregion
	
	#region Button Callbacks

	public void OnPromoClicked()
	{
		(this.State as PromoPopupState).OpenPromoInStore();
	}
	
	#endregion
	public void SetGame(QuanoTroGame game)
	{
		// A null game or a missing image leaves the previous texture in place.
		if(game != null && game.PromoImage != null)
		{
			this.promoImage.mainTexture = game.PromoImage;
			this.promoImage.MakePixelPerfect();
		}
	}
}
