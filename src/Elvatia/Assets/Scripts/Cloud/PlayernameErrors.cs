/*
 * Error codes for player name requests; sign-up errors use values 401 to 411, generic errors 0 to
 * 2.
 */
namespace IXBERO.Cloud {
    public enum PlayernameErrors {
        // Sign-up errors
        DuplicatePlayername = 401,
        ProfanePlayername = 402,
        PlayernameNotFound = 410,
        IncorrectPassword = 411,
        // Generic errors
        NoInternet = 0,
        GeneralError = 1,
        LostValidRefreshToken = 2
    }
}
