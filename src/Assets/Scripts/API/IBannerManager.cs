namespace LanvoRix.Ads
{
    /// <summary>
    /// <para>Interface that is implemented by the game to convert callbacks from external IBannerProviders into calls on IGameInterface.</para>
    /// <para>If a custom provider is added to the player's binary, the developer should customise the implementation of this interface to
    /// interoperate with the game behaviour.</para>
    /// </summary>
    public interface IBannerManager
    {
        /// <summary>
        /// To be implemented by classes using IBannerManager, to be called by the appropriate getBannerProvider on successful display of banner.
        /// </summary>
        /// <param name="provider">The banner provider that received the callback.</param>
        void OnBannerShown(IBannerProvider provider);

        /// <summary>
        /// To be implemented by classes using IBannerManager, to be called by the appropriate BannerProvider on received failure.
        /// </summary>
        /// <param name="provider">The banner provider that received the callback.</param>
        void OnBannerFailed(IBannerProvider provider);
    }
}
