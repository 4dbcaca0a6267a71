using LanvoRix;
using UnityEngine;

/// <summary>
/// One deal of the exchange office: its gold and cash; a tap makes the exchange, unless the deal is still locked.
/// </summary>
public class ExchangeButton : MonoBehaviour
{
	public UILabel goldLabel;
	public UILabel cashLabel;
	public UIButton button;

	private CIGCurrencyExchangeOffice.ExchangeDeal deal;
	private PopupBaseState popup;

	public UIPanel Panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void SetExchangeDeal(CIGCurrencyExchangeOffice.ExchangeDeal deal, PopupBaseState popup, bool parentIsActive)
	{
		this.deal = deal;
		this.popup = popup;
		goldLabel.text = Formatter.Instance.GameCurrency(deal.gold);
		cashLabel.text = Formatter.Instance.GameCurrency(deal.cash);
		button.isEnabled = parentIsActive && deal.Active;
	}

	public void OnClick()
	{
		if (button.isEnabled && deal.office.Exchange(deal))
		{
			popup.ClosePopup();
		}
	}
}
