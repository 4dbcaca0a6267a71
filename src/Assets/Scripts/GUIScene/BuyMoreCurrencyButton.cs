using System;
using UnityEngine;

/// <summary>
/// One store pack of the more cash/gold popup; a tap buys it.
/// </summary>
public class BuyMoreCurrencyButton : MonoBehaviour
{
	[Serializable]
	public class BuyMoreCurrency
	{
		public string productId;
		public string currency;
		public int amount;
		public string price;
	}

	public UILabel amountLabel;
	public UILabel priceLabel;

	private BuyMoreCurrency data;

	public BuyMoreCurrency Data
	{
		get { return data; }
		set
		{
			data = value;
			amountLabel.text = value.amount + " " + Localization.Get(value.currency == "Gold" ? "diamonds" : "cash");
			priceLabel.text = value.price;
		}
	}

	public void OnClick()
	{
		MoreCashGoldPopupView.Instance.State.Buy(data);
	}
}
