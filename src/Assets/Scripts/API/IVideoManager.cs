namespace LanvoRix.Ads {
    /// <summary>
    /// <para>Interface that is implemented by the game to convert callbacks from external IVideoInterfaces into calls on IGameInterface.</para>
    /// </summary>
    public interface IVideoManager {
        /// <summary>
        /// To be implemented by classes using IVideoManager, to be called by the appropriate VideoProvider on (un)availability changes.
        /// </summary>
        void OnVideoAvailabilityChanged(IVideoProvider provider, bool available);

        /// <summary>
        /// To be implemented by classes using IVideoManager, to be called by the appropriate VideoProvider when the video will appear.
        /// </summary>
        void OnVideoWillAppear(IVideoProvider provider);

        /// <summary>
        /// To be implemented by classes using IVideoManager, to be called by the appropriate VideoProvider when the video has completed.
        /// </summary>
        /// <param name="fullView">Tells whether the video is fully completed and the given reward should be provided</param>
        /// <param name="reward">Reward for watching the video</param>
        void OnVideoCompleted(IVideoProvider provider, bool fullView, string reward);
    }
}
