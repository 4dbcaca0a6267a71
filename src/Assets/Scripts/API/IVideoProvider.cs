using UnityEngine;

namespace LanvoRix.Ads
{
    /// <summary>
    /// Call SetVideoManager and Init before ShowVideo, because availability changes and completion
    /// are reported to the manager. VideoWeight is only a hint; check IsVideoAvailable right before
    /// showing.
    /// </summary>
    public interface IVideoProvider
    {
        /// <summary>
        /// <para>Notification that the AdsProvider singleton is initialising IVidyeoProviders.</para>
        /// <para>Use this to call an appropriate initialisation method on the implemented interface.</para>
        /// </summary>
        void Init();

        /// <summary>
        /// <para>Returns an indicator that the video is possibly available for display.
        /// The result is <b>not</b> guaranteed - availability depends on network connectivity and other factors.</para>
        /// </summary>
        int VideoWeight();

        /// <summary>
        /// <para>Returns availability at the time of the annotated call.</para>
        /// </summary>
        bool IsVideoAvailable();

        /// <summary>
        /// <para>Returns value of reward available in identified currency for watching the video to completion.</para>
        /// </summary>
        string VideoRewardCurrency();

        /// <summary>
        /// <para>Initiates showing video to completion.</para>
        /// <para>Asynchronous - if video playback is successful, success action will invoked on callback. If not, failure will be invoked</para>
        /// </summary>
        bool ShowVideo();

        /// <summary>
        /// Populate an internal variable with an instance of a video manager interface.
        /// </summary>
        /// <param name="manager">The video manager interface.</param>
        void SetVideoManager(IVideoManager manager);
    }
}
