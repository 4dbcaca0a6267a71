/*
 * Shows an expansion price in gold and cash on two localized labels. It asks
 * BuyExpansionPopupState to buy with whichever currency was clicked, ignoring clicks once the
 * popup has closed.
 */
using UnityEngine;
using LanvoRix;

public class BuyExpansionPopupView : PopupBaseView 
{
	public UILabel GoldLabel;
	public UILabel CashLabel;

	public void SetPrice(Currencies price)
	{
		string goldString = Formatter.Instance.GameCurrency (price.GetValue ("Gold"));
		string cashString = Formatter.Instance.GameCurrency (price.GetValue ("Cash"));
		GoldLabel.text = string.Format (Localization.Get ("buy_with_diamonds"), goldString);
		CashLabel.text = string.Format (Localization.Get ("buy_with_cash"), cashString);
	}
	
	public void OnBuyWithGoldClicked()
	{
		if(!this.PopupState.Closed)
			((BuyExpansionPopupState)this.State).BuyWith ("Gold");
	}
	
	public void OnBuyWithCashClicked()
	{
		if(!this.PopupState.Closed)
			((BuyExpansionPopupState)this.State).BuyWith ("Cash");
	}

}
