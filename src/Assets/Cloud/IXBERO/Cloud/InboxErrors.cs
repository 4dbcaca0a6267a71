namespace IXBERO.Cloud {
    /// <summary>
    /// Values are implicit: NoInternet 0, GeneralError 1, PlayernamesNotLoggedIn 2. In
    /// MessageErrors the same name is 3.
    /// </summary>
    public enum InboxErrors {
        // Generic errors
        NoInternet,
        GeneralError,
        // Inbox specific errors
        PlayernamesNotLoggedIn,
    }
}
