using System;
using System.Collections.Generic;

namespace LanvoRix
{
    /// <summary>
    /// <para>Interface that is implemented by the game to provide functionality to the underlying
    ///  system.</para>
    /// </summary>
    public interface IGameInterface
    {
        /// <summary>
        /// Gets all application providers.
        /// </summary>
        IEnumerable<T> GetProviders<T>() where T : class;

        /// <summary>
        /// Returns the form factor for the device.
        /// </summary>
        DeviceFormFactor GetDeviceFormFactor();

        /// <summary>
        /// Shifts the position of the admob banner by offset dp.
        /// Returns true if admob ads are enabled for country, false otherwise
        /// </summary>
        bool RepositionAdmobBanner(int offset);

        /// <summary>
        /// Internal use. Tracks screen views.
        /// </summary>
        void TrackScreenView(string screen);

        /// <summary>
        /// Registers a callback to receive the OnApplicationPause Unity event.
        /// </summary>
        void RegisterOnApplicationPauseHandler(Action<bool> action);

        /// <summary>
        /// Return the current user's id.
        /// </summary>
        long GetUserId();

        /// <summary>
        /// Return whether or not the web service is actually able to process requests.
        /// </summary>
        bool IsWebServiceAvailable();

        /// <summary>
        /// Registers a callback to receive notifications once a pull request has completed.
        /// </summary>
        void RegisterPullRequestCompletedHandler(Action action);

        /// <summary>
        /// Gets the gameSettings part of the latest pull response
        /// </summary>
        Dictionary<string, string> GetServerSettings();

        /// <summary>
        /// Forces a pull request as soon as possible
        /// </summary>
        void ForcePullRequest();

        /// <summary>
        /// Use this as a pair with RestoreAudio. A mute that is never restored leaves game sound
        /// off.
        /// </summary>
        void MuteAudio();
        /// <summary>
        /// Undoes MuteAudio.
        /// </summary>
        void RestoreAudio();

        /// <summary>
        /// Gets the total number of minutes (rounded down) the player has played a session for
        /// </summary>
        long GetTotalMinutesPlayed();

        /// <summary>
        /// Requests display of ad info overlay form.
        /// Returns success code - if false, ad info overlay not active and ad blocking form should be shown
        /// </summary>
        bool ShowAdInfoPopup();

        /// <summary>
        /// Shows the fullscreen overlay
        /// </summary>
        void ShowFullscreenOverlay();

        /// <summary>
        /// Hide the fullscreen overlay
        /// </summary>
        void HideFullscreenOverlay();

        /// <summary>
        /// Adds one to the number of videos watched
        /// </summary>
        void AddVideoWatched();

        /// <summary>
        /// Tracks a video watched through the named provider.
        /// </summary>
        void TrackVideoWatched(string providerName);

        /// <summary>
        /// Gets the country code of the player
        /// </summary>
        string GetCountryCode();

        /// <summary>
        /// Gets the native bindings of the game
        /// </summary>
        INativeBindings GetNativeBindings();
    }
}
