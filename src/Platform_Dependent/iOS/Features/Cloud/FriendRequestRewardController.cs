using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace IXBERO.Cloud
{
    /// <summary>
    /// This class is for handling everything related to giving friends
    /// rewards for helping download the game. The rewards are: 5
    /// diamonds per accepted friend invite.
    /// 			
    /// If you set the TotalAmountOfGifts to 50 but only get 30
    /// friend invites and then add 20 more invites, you will only
    /// get 10 more diamonds as 30 of the invites have claimed their
    /// rewards.
    /// </summary>
    public class FriendRequestRewardController
    {
        /// <summary>
        /// The claim list is stored inside the SSPStorage fetched under this key, as the entry
        /// SSP_ClaimedFriendRewardsKey. Because it sits in that storage, TrySendToServer uploads it
        /// along with everything else.
        /// </summary>
        private const string FriendRequestRewardController_SSPStorageKey = "FriendRequestReward_Storage";

        /// <summary>
        /// How many times you'll get diamonds for a friend. If you set it
        /// to 10 you will only get 10 diamonds for friends, even if 
        /// the player added 50
        /// </summary>
        public const int TotalFriendInviteGifts = 50;

        /// <summary>
        /// How many Diamonds will be given as reward per new friend.
        /// </summary>
        public const int DiamondsPerFriendRequest = 5;

        private const string SSP_ClaimedFriendRewardsKey = "Claimed_Friend_Rewards";
        private const string ClaimedFriendRewards_MessageType = "FriendRewardCount";

        /// <summary>
        /// This stays null until CurrentStorage or CoClaimFriendRewards first reads it. After that
        /// the same object is reused, so edits go to the object that gets sent.
        /// </summary>
        private SSPStorage _sspStorage;
        private ISSPStorageController _storageController;
        private IFriendsController _friendsController;


        //Necessary as PlayerPrefsController doesn't save after player restart
        private Dictionary<string, object> _playerIndependentStorage;
        /// <summary>
        /// This key sits in a dictionary the caller passes in and owns. This class only reads and
        /// writes its own key in it.
        /// </summary>
        private const string PlayerIndependentClaimedList_Key = "PlayerIndependentClaimedList";

        /// <summary>
        /// Constructor for class FriendRequestRewardController
        /// </summary>
        /// <param name="storageController">reference to ISSPStorageController</param>
        /// <param name="friendsController">>reference to IFriendsController</param>
        /// <param name="playerIndependentStorage">
        /// dictionary to store claimed reward friend accountUUIDs independent from playerprefs,
        /// as playerprefs currently wont save after player restart in this controller.</param>
        public FriendRequestRewardController(ISSPStorageController storageController, IFriendsController friendsController, Dictionary<string, object> playerIndependentStorage)
        {
            _storageController = storageController;
            _friendsController = friendsController;
            _playerIndependentStorage = playerIndependentStorage;
        }

        // use accessor so we dont need to write the same lines
        // over and over again ._.
        private IDictionary<string, object> CurrentStorage
        {
            get
            {
                if (_sspStorage == null)
                {
                    _sspStorage = _storageController.Get(FriendRequestRewardController_SSPStorageKey);
                }

                return _sspStorage.Contents;
            }
        }
        private List<object> ClaimedGifts
        {
            get
            {
                //make sure our storage dictionary exists
                if (!CurrentStorage.ContainsKey(SSP_ClaimedFriendRewardsKey) || !(CurrentStorage[SSP_ClaimedFriendRewardsKey] is List<object>))
                {
                    // A missing value, or a value of the wrong type, is replaced by an empty list.
                    // Any non-list value that was stored is lost.
                    CurrentStorage[SSP_ClaimedFriendRewardsKey] = new List<object>();
                }
                // The list returned is the one held in storage, so Add and RemoveAll change the
                // stored contents directly.
                return (List<object>)CurrentStorage[SSP_ClaimedFriendRewardsKey];
            }
        }

        // use accessor so we dont need to write the same lines
        // over and over again ._.
        private List<object> PlayerIndependentClaimedList
        {
            get
            {
                //make sure our storage dictionary exists
                if (!_playerIndependentStorage.ContainsKey(PlayerIndependentClaimedList_Key) || !(_playerIndependentStorage[PlayerIndependentClaimedList_Key] is List<object>))
                {
                    // This is the same self-healing as ClaimedGifts. The caller's dictionary ends
                    // up holding the list.
                    _playerIndependentStorage[PlayerIndependentClaimedList_Key] = new List<object>();
                }
                return (List<object>)_playerIndependentStorage[PlayerIndependentClaimedList_Key];
            }
            set
            {
                _playerIndependentStorage[PlayerIndependentClaimedList_Key] = value;
            }
        }


        /// <summary>
        /// Claim the rewards for the new freinds and returns the newly claimed friends subject to all the checks it's passed
        /// </summary>
        /// <returns>the call to the subroutine returning newly claimed friends</returns>
        /// <param name="allFriendInvites">All friends sent to this player's AccountUUid. Hint! Not the playername, the uuid</param>
        public CloudRequest<IList<IFriend>, MessageErrors?> ClaimFriendRewards(IList<IFriend> allFriendInvites)
        {
            // Claims are recorded here, when the method is called. The coroutine only uploads them
            // and rolls them back if the upload fails.
            List<IFriend> newlyClaimedFriends = new List<IFriend>();

            foreach (IFriend invite in allFriendInvites)
            {

                // break on none claimed friend invites left (if more than 50 friends are added - as the rewards only caps at 50)
                if (ClaimedGifts.Count >= TotalFriendInviteGifts || PlayerIndependentClaimedList.Count >= TotalFriendInviteGifts)
                {
                    // The cap is checked against both lists, so whichever reaches 50 first stops
                    // any further claims. With 30 already claimed and 25 eligible invites, only 20
                    // are taken: 50 claims times 5 diamonds caps out at 250.
                    break;
                }

                // check if the uuid was already claimed, as we save every uuid of a claimend reward so we dont pay for the same person multiple times
                // as well as check if the invite came from this player, as the invites list isnt flushed evertime and he might have invited friends in the past which return as invites
                if (!ClaimedGifts.Contains(invite.AccountUuid) && !this.SentFromSelf(invite.FriendName))
                {
                    // AddClaimedGift runs before the next iteration. So a uuid that appears twice
                    // in allFriendInvites is claimed only once.
                    newlyClaimedFriends.Add(invite);
                    this.AddClaimedGift(invite.AccountUuid);
                }

            }

            // The body of an iterator does not run until it is iterated. By the time
            // CoClaimFriendRewards runs, both lists already hold the new uuids.
            return new CloudRequest<IList<IFriend>, MessageErrors?>(CoClaimFriendRewards(newlyClaimedFriends));
        }

        /// <summary>
        /// Both lists get every uuid so that they stay in step. The rollback in
        /// CoClaimFriendRewards removes from both.
        /// </summary>
        private void AddClaimedGift(string accountUUid)
        {
            // add every uuid that was claimed        
            ClaimedGifts.Add(accountUUid);

            //add to playerindependent storage
            PlayerIndependentClaimedList.Add(accountUUid);
        }

        // handy helper, did this user ask for the friendsInvite themselve?
        private bool SentFromSelf(string inviteFriendName)
        {
            // This matches by player name, not uuid, against the names this player invited. It
            // copies the whole Invited list once for every invite checked.
            return new List<string>(_friendsController.Invited).Contains(inviteFriendName);
        }

        /// <summary>
        /// The coroutine that tries to send SSP_Storage with the
        /// newly claimed rewards
        /// </summary>
        /// <returns>the coroutine</returns>
        /// <param name="newlyClaimedFriends">The friends whose rewards were claimed</param>
        private IEnumerator CoClaimFriendRewards(List<IFriend> newlyClaimedFriends)
        {
            // if there are no new friends, cancel request and claim rewards
            if (newlyClaimedFriends.Count == 0)
            {
                yield return new YieldResult<IList<IFriend>>(new List<IFriend>());
            }
            
            // set the correct data object if it isnt already set (dont do it in the 
            // function construcotr as it wont call the storagecontroller because
            // unity ._. )
            if (this._sspStorage == null)
            {
                // If allFriendInvites is empty, the loop never touches CurrentStorage, so
                // _sspStorage can still be null here.
                this._sspStorage = _storageController.Get(FriendRequestRewardController_SSPStorageKey);
            }

            //send the request
            CloudRequest<MessageErrors?> sendCall = this._sspStorage.TrySendToServer();

            // The whole storage is sent, including earlier claims. On error, only the uuids in
            // newlyClaimedFriends are removed from both lists, and earlier claims stay.
            yield return sendCall;


            // if something went wrong return only those friends who were successfully added
            if (sendCall.Error != null)
            {
                // we handed all currently claimed gifts to the ssp, so we cant remove them by their index
                // but by their uuid

                // remove all newlyClaimed stuff from ClaimedGifts...
                // lambda expression to remove all objects where are found in our list
                ClaimedGifts.RemoveAll(element => newlyClaimedFriends.Find(friendEl => { return friendEl.AccountUuid == ((string)element); }) != null);

                //remove the element from the playerindependent list
                PlayerIndependentClaimedList.RemoveAll(element => newlyClaimedFriends.Find(friendEl => { return friendEl.AccountUuid == ((string)element); }) != null);

                //return fail
                yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
            }

            yield return new YieldResult<IList<IFriend>>(newlyClaimedFriends);
        }
    }
}
