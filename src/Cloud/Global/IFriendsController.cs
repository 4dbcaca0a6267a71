using System;
using System.Collections.Generic;

namespace IXBERO.Cloud
{
    // UPDATE : Due to the re-platforming of Friends & Gifts, 
    // This public API, though complex-looking, was meant to be able to accomodate the change.
    // Because this public API can stay the same, the new way of handling Friend/Gifts is hidden
    // which is much more preferable.


    /// <summary>
    /// An entity able to hand out some generally acceptable information about a friend
    /// </summary>
    public interface IFriend
    {
        /// <summary>
        /// The Account UUID associated with this friend, as sent to the cloud
        /// (needed for sending messages and things).
        /// </summary>
        /// <remarks>
        /// This is not the install uuid of the friend's game, this is the cloud's idea of this person.
        /// </remarks>
        string AccountUuid { get; }

        /// <summary>
        /// The list of games the friend has left for this user
        /// </summary>
        IList<string> GameUuids { get; }

        /// <summary>
        /// The agreed upon name this friend is known by
        /// </summary>
        string FriendName { get; }

        /// <summary>
        /// Get the Game Data for a specific game
        /// </summary>
        /// <param name="gameUuid">The UUID of the game to get data for </param>
        /// <returns>The stored Game Data</returns>
        IGameInfo GameData(string gameUuid);
    }

    /// <summary>
    /// A friends controller, providing ways to see, edit and modify the friend list
    /// </summary>
    public interface IFriendsController
    {
        /// <summary>
        /// A delegate function that will be called whenever the know list is grown by a new person
        /// </summary>
        event Action<IList<IFriend>> NewInviteEvent;

        /// <summary>
        /// A delegate function that will be called whenever the know list is reduced by a person
        /// </summary>
        event Action<IList<IFriend>> NewFriendEvent;

        /// <summary>
        /// Start the retrival loop (within the internal update function, call getJsonInfo and send to cloud)
        /// </summary>
        void StartUpdateLoop(Func<IDictionary<string, object>> getJsonInfo);

        /// <summary>
        /// Update the list of pending friends with this person.
        ///
        /// If this person isn't already a friend, or a pending friend, then this will add them as a known person once
        /// both people are friends and they don't exist beforehand.
        /// </summary>
        /// <param name="jsonInfo">a json path instance to describe the game state to deliver</param>
        CloudRequest<FriendErrors?> UpdateInfo(IDictionary<string,Object> jsonInfo);

        /// <summary>
        /// Invite a new friend to the list of pending friends.
        /// </summary>
        /// <param name="friendName">The playername of the given player.</param>
        /// <remarks>
        /// This will put this person friend pending for the remote user to accept the people they wish. It will not
        /// put them in the KnownNames list.
        /// </remarks>
        CloudRequest<FriendErrors?> Invite(string friendName);

        /// <summary>
        /// Directly instruct the controller to know about someone and know he exists
        /// </summary>
        /// <remarks>
        /// This person will now live in the UnmanagedFriends list
        /// </remarks>
        void MarkFriendKnown(string friend);

        /// <summary>
        /// Remove a person from the friend list, this can't be undone with this method.
        /// </summary>
        /// <remarks>
        /// This method was previously AddFriend. It now will remove the friend from all lists if they ever were a friend.
        /// wouldn't harm if they never were (no action is taken).
        /// </remarks>
        void UnmarkFriendKnown(string friend);

        /// <summary>
        /// Accept an incoming invite request
        /// </summary>
        /// <param name="friend">The friend to accept the invite from</param>
        /// <remarks>
        /// Changing from the original method, this method now takes only the underlying specifier (and  the friends with
        /// whom permission was granted for). You cannot rename yourselve, you can only rename them.
        /// </remarks>
        CloudRequest<FriendErrors?> Accept(IFriend friend);

        /// <summary>
        /// Block a friend request (party crasher!)
        /// </summary>
        /// <param name="friend">The friend to block requests from</param>
        /// This will remove an invite from the invite list.
        /// This method is practically the same as reject invite.
        CloudRequest<FriendErrors?> Block(IFriend friend);

        /// <summary>
        /// Unblock a blocked friend
        /// </summary>
        /// <param name="friendName">The username ( used as Identifier) which should be unblocked</param>
        /// Implements CloudRequest so behaviour can be implemented in GUI
        CloudRequest<FriendErrors?> Unblock(string friendName);

        /// <summary>
        /// Remove an invite from the list, so that you no longer see that request on the server (will no longer show up for you)
        /// </summary>
        CloudRequest<FriendErrors?> RemoveInvite(IFriend friend);

        /// <summary>
        /// Remove all invitation with one api call
        /// </summary>
        CloudRequest<FriendErrors?> RemoveAllInvites();

        /// <summary>
        /// Refresh this player's friends and invitations
        /// </summary>
        /// <remarks>
        /// This needs to be called first and in the proper order (after the many server API updates), but once it's
        /// working appropriately from then on, this will be called automatically as needed to update the player's friend lists.
        /// </remarks>
        CloudRequest<FriendErrors?> RefreshLists();

        /// <summary>
        /// Gets the list of blocked players
        /// </summary>
        IEnumerable<string> BlockedPlayernames { get; }

        /// <summary>
        /// Gets the list of all invites
        /// </summary>
        IEnumerable<IFriend> Invites { get; }

        /// <summary>
        /// Gets the list of all known friends that have not been promoted
        /// </summary>
        IEnumerable<string> KnownFriends { get; }

        /// <summary>
        /// Gets the list of all friends
        /// </summary>
        IEnumerable<IFriend> Friends { get; }
        
        /// <summary>
        /// Gets the list of already invited players (only gets filled after synchronization with the server)
        /// </summary>
        IEnumerable<string> Invited { get; }
    }
}
