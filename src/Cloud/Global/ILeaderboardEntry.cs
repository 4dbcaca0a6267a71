using IXBERO.Cloud.Boomlagoon.JSON;

namespace IXBERO.Cloud
{
    /// <summary>
    /// A leaderboard submission record
    /// </summary>
    /// <remarks>
    /// A leaderboard record between client and server that is returned. The player's user name can be used to
    /// look up the avatar for their village.
    /// </remarks>
    public interface ILeaderboardEntry
    {
        /// <summary>
        /// The place name and also the account's name
        /// </summary>
        string Playername { get; }

        /// <summary>
        /// The unique installation id send to server when scores were populated
        /// </summary>
        /// <remarks>
        /// This UUID is a unique key between the client and server, 
        /// and will tie into the avatar drawn in the leaderboards.
        /// It should be used to communicate with the avatar drawing script.
        /// It will typically be the primary key used by the avatar script
        /// to get the secondary information it needs to draw their avatar.
        /// </remarks>
        string InstallUuid { get; }

        /// <summary>
        /// Gets the primary (score used to sort the leaderboard) score
        /// </summary>
        int PrimaryScore { get; }

        /// <summary>
        /// Gets the secondary (first fallback) or primary depending on game context
        /// </summary>
        int SecondaryScore { get; }

        /// <summary>
        /// Gets the tertiary (second fallback) or secondary/primary depending on game context
        /// </summary>
        int TertiaryScore { get; }

        /// <summary>
        /// Gets the quaternary (third fallback) or primary/secondary/tertiary depending on game context
        /// </summary>
        int QuaternaryScore { get; }

        /// <summary>
        /// The votes this person has
        /// </summary>
        int Votes { get; }

        /// <summary>
        /// Whether or not a person's island is ready
        /// </summary>
        bool IslandReady { get; }
    }
}
