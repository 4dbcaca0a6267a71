namespace CIG
{
    /// <summary>
    /// The interface that implements a connection to GDPR 
    /// for CIG.Analytics.Request
    /// </summary>
    public interface IConsentRequester
    {
        /// <summary>
        /// Gets true if, during this execution session, the consent
        /// method has been called and completed (or aborted).
        /// </summary>
        bool HasRequestedConsent { get; }

        /// <summary>
        /// Determines whether the user has already given consent
        /// (doesn't bother them when they've given consent before).
        /// </summary>
        bool HasConsent { get; }

        /// <summary>
        /// Determines whether the Dialog is already showing
        /// (avoid spam call).
        /// </summary>
        bool IsShowingConsentDialog { get; }

        /// <summary>
        /// Resets the consent flag and level.
        /// </summary>
        void ResetConsent();

        /// <summary>
        /// Displays the consent dialog.
        /// This method will not do anything if the
        /// Behaviour is not enabled.
        /// </summary>
        void ShowConsentDialog( string callbackGameObjectName, string callbackMethodName );
    }
}
