/*
 * Kinds of achievement the game tracks; values are implicit from zero, so inserting a member
 * shifts every later value.
 */
namespace CIGEnums
{
    public enum AchievementType
    {
        CitizenSmiles,
        CitizenGifts,
        Buildings,
        Population,
        Employees,
        Upgrades,
        MinutesPlayed,
        WatchVideoAds,
        Expansions,
        Speedups,
        Remove_Rocks,
        Upgrades_Level10,
        InviteFriends,
        ChristmasGifts
    }
}
