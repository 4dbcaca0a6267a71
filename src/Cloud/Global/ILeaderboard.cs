using System.Collections.Generic;

namespace IXBERO.Cloud
{
    /// <summary>
    /// A leaderboard instance from the controller
    /// </summary>
    /// <remarks>
    /// A leaderboard in and of itself.
    /// </remarks>
    public interface ILeaderboard
    {
        /// <summary>
        /// The entries in the leaderboard, as a readonly list
        /// </summary>
        IList<ILeaderboardEntry> Entries { get; }

        /// <summary>
        /// Gets the rank of a specific entry
        /// </summary>
        /// <param name="entry">The entry to query, result is undefined if the entry isn't in the list</param>
        /// <returns>The rank of the entry in the list</returns>
        int GetRank(ILeaderboardEntry entry);

        /// <summary>
        /// Update a specific entry from this particular record, rather than from its instance, if the player is currently top
        /// </summary>
        /// <param name="entry">The entry to update</param>
        /// <returns>The updated leaderboard</returns>
        ILeaderboard UpdateEntry(ILeaderboardEntry entry);

        /// <summary>
        /// Shrinks the leaderboard around the supplied entry to the desired size. 
        /// </summary>
        /// <remarks>
        /// Even lengths are trouble! The size of the final leaderboard should be treated as undefined and non-symmetric.
        /// </remarks>
        ILeaderboard ShrinkBoardAround(ILeaderboardEntry entry, int paddingSize);
    }
}
