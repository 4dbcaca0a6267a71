namespace LanvoRix.Ads
{
    /// <summary>
    /// Receives the callbacks of the offerwall providers.
    /// </summary>
    public interface IOfferwallManager
    {
        void OnOfferwallWillAppear(IOfferwallProvider provider);
        void OnOfferwallDidDisappear(IOfferwallProvider provider);
        void OnOfferwallFailed(IOfferwallProvider provider);
        void OnOfferwallRewardEarned(IOfferwallProvider provider, string reward);
    }
}
