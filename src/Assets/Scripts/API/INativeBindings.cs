using System;

namespace LanvoRix
{
    /// <summary>
    /// <para>Interface that is implemented by the game to provide native bindings for the underlying
    ///  system.</para>
    /// </summary>
    public interface INativeBindings
    {
        /// <summary>
        /// The outcome is reported only through the two callbacks, not through a return value.
        /// </summary>
        void ShowFacebookPrompt(string url, Action successCallback, Action failCallback);

        void RateThisApp(string appId, string title, string message);

        void OpenAppInStore(string applicationId, string link, string referrer);

        bool IsAppInstalled(string applicationId);
    }
}
