namespace IXBERO.Cloud {
    /// <summary>
    /// Implicit values: PlayernameNotFound 0, IncorrectPassword 1, NoInternet 2, GeneralError 3.
    /// </summary>
    public enum LeaderboardErrors {
        // Sign-up errors
        PlayernameNotFound,
        IncorrectPassword,
        // Generic errors
        NoInternet,
        GeneralError,
    }
}
