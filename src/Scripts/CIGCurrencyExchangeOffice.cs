using System;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The exchange office, a building that trades gold for cash in deals that open as it is upgraded.
/// </summary>
public class CIGCurrencyExchangeOffice : CIGBuilding
{
	[Serializable]
	public class ExchangeDeal
	{
		public int gold;
		public int cash;
		public int level;

		[NonSerialized]
		internal CIGCurrencyExchangeOffice office;

		/// <summary>
		/// Whether the deal is open: the office works and has reached the deal's level.
		/// </summary>
		public bool Active
		{
			get { return office.Activated && office.CurrentLevel >= level; }
		}
	}

	public ExchangeDeal[] deals = new ExchangeDeal[0];

	void Awake()
	{
		foreach (ExchangeDeal deal in deals)
		{
			deal.office = this;
		}
	}

	/// <summary>
	/// A tap on a working office opens its deals, then its building popup; on one still being built, the building popup.
	/// </summary>
	protected override void OpenPopup()
	{
		if (!Activated)
		{
			base.OpenPopup();
			return;
		}
		PopupManager.Instance.OpenPopup<CurrencyExchangeOfficePopupState>().LoadDeals(deals);
		PopupManager.Instance.RequestPopup<BuildingPopupState>(popup => popup.Building = this);
	}

	/// <summary>
	/// Spends the deal's gold for its cash, when the deal is open and the gold is there.
	/// </summary>
	public bool Exchange(ExchangeDeal deal)
	{
		if (!deal.Active || !CIGGameState.Instance.SpendCurrencies(new Currencies("Gold", deal.gold), true, null))
		{
			return false;
		}
		CIGGameState.Instance.EarnCurrencies(new Currencies("Cash", deal.cash));
		return true;
	}
}
