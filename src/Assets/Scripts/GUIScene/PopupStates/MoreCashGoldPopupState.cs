using System.Linq;
using LanvoRix;
using UnityEngine;

/// <summary>
/// Offered when the player lacks cash or gold: the store packs of that currency, the first one suggested; the bank
/// shows the packs of both. A pack is bought from the store and, once paid, its currency is earned.
/// </summary>
public class MoreCashGoldPopupState : PopupBaseState
{
	public MoreCashGoldPopupView view;
	public BuyMoreCurrencyButton.BuyMoreCurrency[] packs = new BuyMoreCurrencyButton.BuyMoreCurrency[0];

	public string Currency { get; set; }

	public override void Enter(State oldState)
	{
		base.Enter(oldState);
		view.gameObject.SetActive(true);
		Show(packs.Where(pack => pack.currency == Currency).ToArray());
	}

	public override void Leave(State newState, bool closeView)
	{
		base.Leave(newState, closeView);
		view.gameObject.SetActive(false);
	}

	private void Show(BuyMoreCurrencyButton.BuyMoreCurrency[] shown)
	{
		string suggested = shown.Length > 0 ? shown[0].productId : string.Empty;
		view.UpdateInfo(Localization.Get(Currency == "Gold" ? "more_gold" : "more_cash"), Currency, suggested, shown);
	}

	public void BuyIAP()
	{
		Buy(packs.First(pack => pack.currency == Currency));
	}

	public void OpenBank()
	{
		Show(packs);
	}

	public void Buy(BuyMoreCurrencyButton.BuyMoreCurrency pack)
	{
		StoreBilling.Purchase(pack.productId, (paid, message) =>
		{
			if (paid)
			{
				CIGGameState.Instance.EarnCurrencies(new Currencies(pack.currency, pack.amount));
				ClosePopup();
			}
			else
			{
				Debug.LogWarning("Buying " + pack.productId + " ended unpaid: " + message);
			}
		});
	}
}
