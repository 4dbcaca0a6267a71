namespace LanvoRix.Ads {
    /// <summary>
    /// Interface that is implemented by the game to convert callbacks from external IInterstitialProviders into
    /// calls on IGameInterface.
    /// If a custom provider is added to the player's binary, the developer should customise the implementation
    /// of this interface to interopoerate with the gmae behaviour.
    /// </summary>

    public interface IInterstitialManager {
        /// <summary>
        /// To be implemented by classes using IInterstitialManager, to be called by the IInterstitialProvider when the current interstitial will appear.
        /// </summary>
        /// <param name="provider">The provider sending the callback.</param>
        void OnInterstitialWillAppear(IInterstitialProvider provider);

        /// <summary>
        /// To be implemented by classes using IInterstitialManager, to be called by the IInterstitialProvider when the interstitial has been dismissed by the user.
        /// </summary>
        /// <param name="provider">The provider sending the callback.</param>
        void OnInterstitialDidDisappear(IInterstitialProvider provider);

        /// <summary>
        /// To be implemented by classes using IInterstitialManager, to be called by the IInterstitialProvider on successful receipt of an interstitial from a server.
        /// </summary>
        /// <param name="provider">The provider sending the callback.</param>
        void OnInterstitialReceived(IInterstitialProvider provider);

        /// <summary>
        /// <para>To be implemented by classes using IInterstitialManager, to be called by the IInterstitialProvider when it has been requested to show an interstitial but
        /// it failed?</para>
        /// </summary>
        /// <param name="provider">The provider sending the callback.</param>
        void OnInterstitialRequestFailed(IInterstitialProvider provider);
    }
}
