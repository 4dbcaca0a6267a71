/*
 * Sells an expansion block for one chosen currency. Setting Block computes its price and shows it
 * in the view. BuyWith checks the block, island and game state, then spends that currency's
 * amount. On success the callback unlocks the block through the CIGExpansions found in Init,
 * counts the expansion for achievements and tracks gold spent. The popup closes whether or not the
 * spend succeeds.
 */
using UnityEngine;
using LanvoRix;
using LanvoRix.Tracking;
using IXBERO.Core;

public class BuyExpansionPopupState : PopupBaseState 
{
    private CIGExpansions.ExpansionBlock _block;
	CIGExpansions expansions = null;
	private Currencies _price;

    public CIGExpansions.ExpansionBlock Block { get { return _block; } 
		set 			
	{
			_block = value;
			if (value != null) {
				// calculate price
				_price = value.CalculatePrice();
				((BuyExpansionPopupView)View).SetPrice(_price);

			}
			else
			{
				Debug.LogWarning("ExpansionBlock is null");
			
			}
		}		
	}


    private Currencies Price { get { return _price; } }

    public override void Init()
    {
        base.Init();
		expansions = GameObject.Find ("/Island").GetComponent<CIGExpansions>();
    }

	

	public bool BuyWith(string currency)
	{
        string errorMessageSuffix = ", buying will be cancelled";
        if (Block == null)
        {
            Debug.LogWarning("Buying unknown block" + errorMessageSuffix);
            return false;
        }
        var island = IsometricIsland.Current(this);
        if (island == null)
        {
            Debug.LogError("Cannot find island object" + errorMessageSuffix);
			return false;
        }

		if (!CIGGameState.IsAvailable)
        {
			Debug.LogError("Game state is not known" + errorMessageSuffix);
			return false;
        }

        // Only the chosen currency's part of the price is charged. For example, with a price of 10
        // Gold and 500 Cash, BuyWith("Gold") spends 10 Gold.
        var price = Price.GetValue(currency);

		Currencies toSpend = new Currencies(currency, price);

		// The return value is whatever SpendCurrencies reports. The unlock itself happens only
		// inside the callback.
		return CIGGameState.Instance.SpendCurrencies(toSpend, false, (succes, spent) =>
		{
			if (succes)
			{
				
				expansions.UnlockBlock(Block, toSpend);
                CityIsland.Current(this).GetComponent<CIGAchievementManager>().Expansions.Add(1);
                if (spent.GetValue("Gold") > 0)
                {
                    // The id is "#" plus the updated expansion count, for example "#3" for the
                    // third recorded expansion.
                    string id = string.Format("#{0}", CityIsland.Current(this).GetComponent<CIGAchievementManager>().Expansions.Value);
                    LanvoRix.Singleton<Trackers>.Instance.Track(new MinGold("Expansion", (int)spent.GetValue("Gold"), id));
                }
                
                
                ClosePopup();
			}
			else
			{
				ClosePopup();
			}
		});
    }
}
