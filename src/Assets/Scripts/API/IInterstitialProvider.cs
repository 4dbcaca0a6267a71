namespace LanvoRix.Ads {
    /// <summary>
    /// <para> Interface that is implemented by external interstitial providers.
    /// This interface allows for the plugin of different non-first-party ad sources. </para>
    /// </summary>
    public interface IInterstitialProvider {
        /// <summary>
        /// Returns true if the provider is eligible for display of given interstitialAd.
        /// </summary>
        bool AvailableForInterstitialType(InterstitialType type);

        /// <summary>
        /// Returns true if this instance of an IInterstitialPr9ovider has loaded an interstitial and shown it if necessary.
        /// </summary>
        bool IsInterstitialReady(InterstitialType type);

        /// <summary>
        /// Loads an interstitial for later use.
        /// 
        /// Called by IXBERO to cache the next interstitial, so that it can also consider the possibility of
        /// that operation failing.
        /// </summary>
        void PreloadInterstitial(InterstitialType type);

        /// <summary>
        /// <para>Request showing of an already loaded instance of an interstitial.</para>
        /// 
        /// <para>Do not call preloadInterstitial after this call until all other actions have been handled.</para>
        /// </summary>
        void ShowInterstitial(InterstitialType type);

        /// <summary>
        /// <para>Returns true if a pull request has to happen before showing this ad.
        /// False if no pull request is required.</para>
        /// 
        /// Some ad networks don't wait for a pull request to happen before performing their loading operations or
        /// accessing the pull response. This flag is required to prevent race conditions where multiple disconnected
        /// ad networks use a shared request token as a result of the pull response.
        /// </summary>
        bool PullRequestAfterInterstitial(InterstitialType type);

        /// <summary>
        /// Returns true if the IInterstitialProvider requires an overlay for the interstitial.
        /// </summary>
        bool RequireOverlayForInterstitial(InterstitialType type);

        /// <summary>
        /// Populates an internal variable with an instance of an interstitial manager interface.
        /// </summary>
        /// <param name="manager">The interstitial manager interface.</param>
        void SetInterstitialManager(IInterstitialManager manager);
    }
}
