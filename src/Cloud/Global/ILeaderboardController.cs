using System;
using UnityEngine;

namespace IXBERO.Cloud
{
    /// <summary>
    /// The client's leaderboard interface
    /// </summary>
    /// <remarks>
    /// IScoreRecord should be extended by a game in order to properly submit new records to the leaderboard.
    /// The Leaderboard controller provides the abiliy to sign and send records back to the server, just give it a script!
    /// 
    /// Additionally, the 'Me' fields should be noted.
    /// Also note you can use UpdateScore to upload a single record to easily
    /// fill up all local and global lists.
    /// </remarks>
    public interface ILeaderboardController
    {
        /// <summary>
        /// A Leaderboard instance
        /// </summary>
        /// <remarks>
        /// This Leaderboard instance is a CLIENT side lookup. It may or may not
        /// be filled with data yet! Use the CIG GUI's leaderboard to get the
        /// proper status if needed.
        /// </remarks>
        Leaderboard GetCountryLocal();

        /// <summary>
        /// A Leaderboard instance
        /// </summary>
        /// <remarks>
        /// This Leaderboard instance is a CLIENT side lookup. It may or may not
        /// be filled with data yet! Use the CIG GUI's leaderboard to get the
        /// proper status if needed.
        /// </remarks>
        Leaderboard GetCountryTop();

        /// <summary>
        /// A Leaderboard instance
        /// </summary>
        /// <remarks>
        /// This Leaderboard instance is a CLIENT side lookup. It may or may not
        /// be filled with data yet! Use the CIG GUI's leaderboard to get the
        /// proper status if needed.
        /// </remarks>
        Leaderboard GetGlobalLocal();

        /// <summary>
        /// A Leaderboard instance
        /// </summary>
        /// <remarks>
        /// This Leaderboard instance is a CLIENT side lookup. It may or may not
        /// be filled with data yet! Use the CIG GUI's leaderboard to get the
        /// proper status if needed.
        /// </remarks>
        Leaderboard GetGlobalTop();

        /// <summary>
        /// Whether or not the user is a part of the global top local Leaderboard
        /// </summary>
        bool InCountryTop { get; }

        /// <summary>
        /// Gets the time that votes will reset to their full set again
        /// </summary>
        DateTime VotesResetAt { get; }

        /// <summary>
        /// Gets the remaining votes left
        /// </summary>
        int VotesLeft { get; }

        /// <summary>
        /// Whether or not the user is a part of the global top Leaderboard
        /// </summary>
        bool InGlobalTop { get; }

        /// <summary>
        /// The user's rank within the country in the set of players participating
        /// </summary>
        int CountryRank { get; }

        /// <summary>
        /// The user's rank globally in the set of players participating
        /// </summary>
        int GlobalRank { get; }

        /// <summary>
        /// (deprecated) Whether or not you have logged into the leaderboards.
        /// Check it if you get a warning about being logged out.
        /// </summary>
        [Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames for all login features.")]
        bool IsLoggedIn { get; }

        /// <summary>
        /// This function is called when the server has lost the login for some reason
        /// </summary>
        [Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames for all login features.")]
        event Action LoginLostEvent;

        /// <summary>
        /// # Log out of the servers #
        /// As the name says, it will put you in a logged out state.
        /// These states generally occur either by yourself, or the
        /// server.
        /// </summary>
        [Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames to get access tokens.")]
        void LogOut();

        /// <summary>
        /// Signs a record which can be sent to the server
        /// </summary>
        /// <param name="record">The record that will be submitted, with no signature</param>
        /// <param name="leaderboardSecret">The hidden secret, a game managed key, needed for validation by the server</param>
        /// <returns>A signature for the given record, not yet valid until submitted.</returns>
        string SignRecord(IScoreRecord record, string leaderboardSecret);

        /// # Login #
        /// <param name="username">Username to log in to</param>
        /// <param name="password">Password to log in with</param>
        /// Used to login to the leaderboards so you can vote.
        /// The password will be hashed causing it to look like random
        /// characters when transfered so no security issues should occur.
        /// NOTE: If you don't login, then you can't vote.
        [Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames to get access tokens.")]
        CloudRequest<LeaderboardErrors?> Login(string username, string password, string installUuid);

        /// # Vote #
        /// Used to up or down vote a particular user.
        /// Your status may become logged out if the server does something funny.
        CloudRequest<LeaderboardErrors?> Vote(string installUuid, bool upVote);

        /// <summary>
        /// Update the score of the leaderboard with the given record
        /// </summary>
        /// <param name="record">Record to update, based on the scores</param>
        /// <remarks>Please use this function rather than UpdateLeaderboards. This function will fill ALL leaderboard
        /// types with an updated score.</remarks>
        CustomYieldInstruction UpdateScore(IScoreRecord record);

        /// <summary>
        /// Update the leaderboards from the server.
        /// </summary>
        /// <remarks>
        /// This way, they will be populated and equal.
        /// </remarks>
        CustomYieldInstruction UpdateLeaderboards();
    }

}
