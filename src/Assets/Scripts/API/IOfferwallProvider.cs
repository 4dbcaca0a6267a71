namespace LanvoRix.Ads
{
    /// <summary>
    /// Represents an ad network that shows an offerwall: offers the player completes for a reward currency.
    /// </summary>
    public interface IOfferwallProvider
    {
        void SetOfferwallManager(IOfferwallManager manager);
        string OfferwallRewardCurrency();
        bool IsOfferwallAvailable();
        void ShowOfferwall(bool sale);
        bool PullRequestAfterOfferwall();
    }
}
