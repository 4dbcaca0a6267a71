/// <summary>
/// Popup state that passes an array of exchange deals to its view for display.
/// </summary>
public class CurrencyExchangeOfficePopupState : PopupBaseState
{
    public CurrencyExchangeOfficePopupState() : base()
    {
        
    }

    public void LoadDeals(CIGCurrencyExchangeOffice.ExchangeDeal[] deals)
    {
        ((CurrencyExchangeOfficePopupView)View).DisplayDeals(deals);
    }
}
