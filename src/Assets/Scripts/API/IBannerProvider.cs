namespace LanvoRix.Ads
{
    /// <summary>
    /// Call SetBannerManager before ShowBanner. Outcomes come back only through that manager's
    /// OnBannerShown or OnBannerFailed, and ShowBanner returns nothing.
    /// </summary>
    public interface IBannerProvider
    {
        /// <summary>
        /// Returns true if the banner is able to provide advertising.
        /// </summary>
        bool IsBannerAvailable();

        /// <summary>
        /// <para>Shows a banner provider instance.</para>
        /// 
        /// <para>Upon implementation the setBannerManager method should have been called by the providing class so that the
        /// banner provider instance can make requests to the game interface to attempt to show a given banner. This specific provider was selected
        /// by the game.</para>
        /// </summary>
        /// <paramref name="bottomMargin">
        /// Offset of the banner from the bottom of the screen.
        /// </paramref>
        void ShowBanner(int bottomMargin);

        /// <summary>
        /// <para>Hides a banner provider instance.</para>
        /// </summary>
        void HideBanner();

        /// <summary>
        /// Populates an internal variable with an instance of the banner manager interface.
        /// </summary>
        /// <param name="manager">The banner manager interface.</param>
        void SetBannerManager(IBannerManager manager);
    }
}
