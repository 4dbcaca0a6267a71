namespace IXBERO.Cloud {
    public enum MessageErrors {
        // Generic errors
        NoInternet,
        GeneralError,
        // Specific errors
        PlayernamesNotLoggedIn = 3,
        ConcurrencyError,
    }
}
