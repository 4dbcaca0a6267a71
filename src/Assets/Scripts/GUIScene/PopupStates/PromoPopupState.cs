using CrossSelling;
using IXBERO.Promo;

/// <summary>
/// A promotion of one of the maker's games: its promo image; a tap opens its store page.
/// </summary>
public class PromoPopupState : PopupBaseState
{
	private QuanoTroGame game;

	public QuanoTroGame Game
	{
		get { return game; }
		set
		{
			game = value;
			game.Campaign = CrossSellLoader.InGamePromoCampaign;
			FindObjectOfType<QuanoTroGames>().DownloadPromoImage(game, loaded => ((PromoPopupView)View).SetGame(loaded));
		}
	}

	public void OpenPromoInStore()
	{
		game.OpenInAppStore();
		ClosePopup();
	}
}
