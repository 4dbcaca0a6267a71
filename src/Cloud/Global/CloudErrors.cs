/*
 * Error codes for friend and gift cloud requests; values are explicit and skip 2 in both enums.
 */
namespace IXBERO.Cloud
{
    public enum FriendErrors
    {
        NoInternet = 0,
        GeneralError = 1,
        LostRefreshToken = 3,
    }

    //New errors for Gifts - just for gifting
    public enum GiftErrors
    {
        NoInternet = 0,
        GeneralError = 1,
        PlayernamesNotLoggedIn = 3,
        ConcurrencyError = 4,
        AlreadyClaimed = 5,
        MaxReached = 6
    }
}
