/*
 * Keeps a cached, per-player copy of friend lists and talks to a friends web service through
 * token-authorised HTTP calls. Request methods wrap a private coroutine in a CloudRequest. A
 * coroutine first renews the access token when it has expired, fills a URL template, posts or
 * gets, turns any ApiError into a FriendErrors value and then updates the matching cached list.
 * RefreshLists replaces the cached friends and incoming invites with the server's lists, and fires
 * NewFriendEvent or NewInviteEvent for entries whose account UUID was not cached before. The
 * cached lists live in a caller-owned dictionary under the current PlayerUuid and are created
 * lazily by the private getters.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using IXBERO.Storage;
using IXBERO.Cloud.Extensions;

namespace IXBERO.Cloud
{
	public class FriendsController : IFriendsController
	{
		private const string FriendResourceName = "friends";
		/// <summary>
		/// In every template, {0} is ServerUrl, {1} the current PlayerUuid and {2} the access
		/// token, filled in that order by string.Format. UpdateInfoCall and FriendsCall share one
		/// path and are told apart only by method: UpdateInfo posts and RefreshLists gets.
		/// </summary>
		private const string UpdateInfoCall = "{0}/friends/{1}?access_token={2}";
		private const string InviteCall = "{0}/friends/{1}/invite?access_token={2}";
		private const string AcceptCall = "{0}/friends/{1}/accept?access_token={2}";
		private const string BlockCall = "{0}/friends/{1}/block?access_token={2}";
		private const string UnblockCall = "{0}/friends/{1}/unblock?access_token={2}";
		private const string FriendsCall = "{0}/friends/{1}?access_token={2}";
		private const string InvitesCall = "{0}/friends/{1}/requests?access_token={2}";
		private const string BlockedCall = "{0}/friends/{1}/blocked?access_token={2}";
		private const string InvitedCall = "{0}/friends/{1}/invited?access_token={2}";
		private const string RemoveInviteCall = "{0}/friends/{1}/clear?access_token={2}";
        private const string RemoveAllInvitesCall = "{0}/friends/{1}/requests/delete?access_token={2}";

		private const string ServerUrl = "https://friends.gameserver.example";

		/// <summary>
		/// Keys inside one player's dictionary in _storage; "readInvites" holds the names set
		/// through MarkFriendKnown.
		/// </summary>
		private const string FriendsKey = "friends";
		private const string InvitesKey = "invites";
		private const string ReadInvitesKey = "readInvites";
		private const string BlockedKey = "blocked";
		private const string LastUpdatedKey = "lastUpdated";
		private const string InvitedKey = "invited";

		private IPlayernameController _playernameController;
		/// <summary>
		/// Caller-owned dictionary that maps a player UUID to that player's dictionary of lists; it
		/// is changed in place, so the caller sees every update.
		/// </summary>
		private Dictionary<string, object> _storage;

		/// <summary>
		/// Each coroutine checks HasExpired before its call and swaps in a new token only after a
		/// successful, unexpired login.
		/// </summary>
		private IAccessToken _accessToken = new AccessToken();

		public FriendsController(IPlayernameController playernameController, Dictionary<string, object> storage)
		{
			this._playernameController = playernameController;
			this._storage = storage;
		}

		public event Action<IList<IFriend>> NewFriendEvent;
		/// <summary>
		/// The null check covers the case with no subscribers, where invoking the event would throw
		/// NullReferenceException.
		/// </summary>
		private void FireNewFriendEvent(IList<IFriend> newFriends)
		{
			if (this.NewFriendEvent != null)
			{
				this.NewFriendEvent(newFriends);
			}
		}

		public event Action<IList<IFriend>> NewInviteEvent;
		private void FireNewInviteEvent(IList<IFriend> newInvites)
		{
			if (this.NewInviteEvent != null)
			{
				this.NewInviteEvent(newInvites);
			}
		}

		public void StartUpdateLoop(Func<IDictionary<string, object>> getInfo)
		{
		}	

		/// <summary>
		/// Throws when Json.Encode cannot encode info, and returns null with only a warning while
		/// no player name is set, so callers must check the result for null.
		/// </summary>
		public CloudRequest<FriendErrors?> UpdateInfo(IDictionary<string, object> info)
		{
			if (Json.Encode(info) == null)
			{
				throw new Exception("UpdateInfo(IDictionary<string, object> info): info is not valid json.");
			}

			if (!string.IsNullOrEmpty(_playernameController.PlayerName) && 
				!string.IsNullOrEmpty(_playernameController.PlayerName))
			{
				return new CloudRequest<FriendErrors?>(CoUpdateInfo(info));
			}
			else
			{
				Debug.LogWarning("Unable to update friend data! PlayernameController is not loged in yet.");
				return null;
			}
		}

		public CloudRequest<FriendErrors?> Invite(string friendName)
		{
			return new CloudRequest<FriendErrors?>(CoInvite(friendName));
		}

		public CloudRequest<FriendErrors?> Unblock(string friendName)
		{
			return new CloudRequest<FriendErrors?>(CoUnblock(friendName));
		}

		public CloudRequest<FriendErrors?> RefreshLists()
		{
			return new CloudRequest<FriendErrors?>(CoRefreshLists());
		}

		public CloudRequest<FriendErrors?> Accept(IFriend friend)
		{
			return new CloudRequest<FriendErrors?>(CoAccept(friend));
		}

		public CloudRequest<FriendErrors?> Block(IFriend friend)
		{
			return new CloudRequest<FriendErrors?>(CoBlock(friend));
		}

		public CloudRequest<FriendErrors?> RemoveInvite(IFriend friend)
		{
			return new CloudRequest<FriendErrors?>(CoRemoveInvite(friend));
		}

        public CloudRequest<FriendErrors?> RemoveAllInvites()
        {
            return new CloudRequest<FriendErrors?>(CoRemoveAllInvites());
        }

		/// <summary>
		/// These enumerables read the cached list lazily, at enumeration time, and cast each
		/// element, so an element of another type throws InvalidCastException while iterating.
		/// </summary>
		public IEnumerable<string> BlockedPlayernames
		{
			get
			{
				foreach(string name in this.blocked)
				{
					yield return name;
				}
			}
		}

		public IEnumerable<IFriend> Invites
		{
			get
			{
				foreach(IFriend friend in this.invites)
				{
					yield return friend;
				}
			}
		}

		/// <summary>
		/// Reads readInvites, which only MarkFriendKnown and UnmarkFriendKnown change; no server
		/// call touches it.
		/// </summary>
		public IEnumerable<string> KnownFriends
		{
			get
			{
				foreach(string friend in this.readInvites)
				{
					yield return friend;
				}
			}
		}

		/// <summary>
		/// List.Add does not skip duplicates: marking "Ann" twice stores two entries, and one
		/// UnmarkFriendKnown("Ann") then removes only the first, leaving her known.
		/// </summary>
		public void MarkFriendKnown(string friendName)
		{
			this.readInvites.Add(friendName);
		}

		public void UnmarkFriendKnown(string friendName)
		{
			this.readInvites.Remove(friendName);
		}

		public IEnumerable<IFriend> Friends
		{
			get
			{
				foreach(IFriend friend in this.friends)
				{
					yield return friend;
				}
			}
		}

		public IEnumerable<string> Invited
		{
			get
			{
				foreach (string s in this.invited)
				{
					yield return s;
				}
			}
		}

		/// <summary>
		/// The key is looked up on every access, so a change of PlayerUuid switches to that
		/// player's lists. A missing entry, or one that is not a Dictionary&lt;string, object&gt;,
		/// is replaced by a new empty dictionary, which discards whatever was stored there.
		/// </summary>
		private Dictionary<string, object> PlayerStorage
		{
			get
			{
				if (!this._storage.ContainsKey(_playernameController.PlayerUuid) || !(this._storage[_playernameController.PlayerUuid] is Dictionary<string, object>))
				{
					// null check is here to handle old storage that is a null value instead of an empty list
					this._storage[_playernameController.PlayerUuid] = new Dictionary<string, object>();
				}

				return (Dictionary<string, object>)this._storage[_playernameController.PlayerUuid];
			}
		}

		/// <summary>
		/// Same lazy pattern as PlayerStorage: a missing or wrongly typed entry becomes an empty
		/// list. The setter replaces the whole list and is used by CoRefreshLists.
		/// </summary>
		private List<object> invites
		{
			get
			{
				if (!this.PlayerStorage.ContainsKey(InvitesKey) || !(this.PlayerStorage[InvitesKey] is List<object>))
				{
					// null check is here to handle old storage that is a null value instead of an empty list
					this.PlayerStorage[InvitesKey] = new List<object>();
				}

				return (List<object>)this.PlayerStorage[InvitesKey];
			}

			set
			{
				this.PlayerStorage[InvitesKey] = value;
			}
		}

		private List<object> readInvites
		{
			get
			{
				if (!this.PlayerStorage.ContainsKey(ReadInvitesKey) || !(this.PlayerStorage[ReadInvitesKey] is List<object>))
				{
					// null check is here to handle old storage that is a null value instead of an empty list
					this.PlayerStorage[ReadInvitesKey] = new List<object>();
				}

				return (List<object>)this.PlayerStorage[ReadInvitesKey];
			}

			set
			{
				this.PlayerStorage[ReadInvitesKey] = value;
			}
		}
			
		/// <summary>
		/// Stored as a tick count; a missing or non-long value is reset to 0L, which gives
		/// DateTime.MinValue.
		/// </summary>
		private DateTime LastUpdated
		{
			get
			{
				if (!this.PlayerStorage.ContainsKey(LastUpdatedKey) || !(this.PlayerStorage[LastUpdatedKey] is long))
				{
					this.PlayerStorage[LastUpdatedKey] = 0L;
				}

				return new DateTime((long)this.PlayerStorage[LastUpdatedKey]);
			}
		}

		/// <summary>
		/// Holds Friend objects from CoRefreshLists and the IFriend passed to CoAccept;
		/// CoRefreshLists reads them back through TypedList&lt;Friend&gt;.
		/// </summary>
		private List<object> friends
		{
			get
			{
				if (!this.PlayerStorage.ContainsKey(FriendsKey) || !(this.PlayerStorage[FriendsKey] is List<object>))
				{
					// null check is here to handle old storage that is a null value instead of an empty list
					this.PlayerStorage[FriendsKey] = new List<object>();
				}

				return (List<object>)this.PlayerStorage[FriendsKey];
			}

			set
			{
				this.PlayerStorage[FriendsKey] = value;
			}
		}

		private List<object> blocked
		{
			get
			{
				if (!this.PlayerStorage.ContainsKey(BlockedKey) || !(this.PlayerStorage[BlockedKey] is List<object>))
				{
					// null check is here to handle old storage that is a null value instead of an empty list
					this.PlayerStorage[BlockedKey] = new List<object>();
				}

				return (List<object>)this.PlayerStorage[BlockedKey];
			}

			set
			{
				this.PlayerStorage[BlockedKey] = value;
			}
		}

		/// <summary>
		/// Names this player has sent invites to. CoInvite adds to it and CoRemoveInvite removes
		/// from it; CoRefreshLists leaves it unchanged.
		/// </summary>
		private List<object> invited
		{
			get
			{
				if (!this.PlayerStorage.ContainsKey(InvitedKey) || !(this.PlayerStorage[InvitedKey] is List<object>))
				{
					// null check is here to handle old storage that is a null value instead of an empty list
					this.PlayerStorage[InvitedKey] = new List<object>();
				}

				return (List<object>)this.PlayerStorage[InvitedKey];
			}

			set
			{
				this.PlayerStorage[InvitedKey] = value;
			}
		}

		private CloudRequest<FriendErrors?> GetAccessToken()
		{
			return new CloudRequest<FriendErrors?>(this.CoGetAccessToken());
		}

		/// <summary>
		/// Asks the playername controller for a token for the "friends" resource and keeps it only
		/// if it arrived unexpired. Otherwise it maps NoInternet and LostValidRefreshToken to their
		/// FriendErrors counterparts, and any other error to GeneralError.
		/// </summary>
		private IEnumerator CoGetAccessToken()
		{
			if (this._accessToken.HasExpired)
			{
				var login = this._playernameController.RequestPlayerAccessToken(FriendResourceName);
				yield return login;

				if (login.Result != null && !login.Result.HasExpired)
				{
					this._accessToken = login.Result;
				}
				else
				{
					switch(login.Error.Value)
					{
					case PlayernameErrors.NoInternet:
						yield return new YieldError<FriendErrors?>(FriendErrors.NoInternet);
						yield break;
					case PlayernameErrors.LostValidRefreshToken:
						yield return new YieldError<FriendErrors?>(FriendErrors.LostRefreshToken);
						yield break;
					default:
						yield return new YieldError<FriendErrors?>(FriendErrors.GeneralError);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Posts the friend name to the clear endpoint, then removes the first matching name from
		/// the local invited list.
		/// </summary>
		private IEnumerator CoRemoveInvite(IFriend friend)
		{
			// request accesstoken if expired
			if (this._accessToken.HasExpired)
			{
				CloudRequest<FriendErrors?> login = this.GetAccessToken();
				yield return login;

				if (login.Error != null)
				{
					yield return new YieldError<FriendErrors?>(login.Error);
				}
			}

			// build url
			string url = string.Format(RemoveInviteCall, 
				ServerUrl, 
				_playernameController.PlayerUuid, 
				this._accessToken.Token);

			// build json
			Dictionary<string, object> json = new Dictionary<string, object>() {
				{"friendName", friend.FriendName}
			};

			// call api
			ApiRequest request = ApiRequest.Post(url, json);
			yield return request;

			if (request.Error != null)
			{
				yield return FriendError(request.Error);
			}

			invited.Remove(friend.FriendName);
		}

        /// <summary>
        /// Issues a GET to the requests/delete endpoint and then empties the cached incoming
        /// invites.
        /// </summary>
        private IEnumerator CoRemoveAllInvites()
        {
            // request accesstoken if expired
            if (this._accessToken.HasExpired)
            {
                CloudRequest<FriendErrors?> login = this.GetAccessToken();
                yield return login;

                if (login.Error != null)
                {
                    yield return new YieldError<FriendErrors?>(login.Error);
                }
            }

            // build url
            string url = string.Format(RemoveAllInvitesCall,
                ServerUrl,
                _playernameController.PlayerUuid,
                this._accessToken.Token);

            // call api
            ApiRequest request = ApiRequest.Get(url);
            yield return request;

            if (request.Error != null)
            {
                yield return FriendError(request.Error);
            }

            invites.Clear();
        }

		/// <summary>
		/// The caller's info is sent nested under "data", next to the current player name, in one
		/// POST body.
		/// </summary>
		private IEnumerator CoUpdateInfo(IDictionary<string, object> json)
		{
			// request accesstoken if expired
			if (this._accessToken.HasExpired)
			{
				CloudRequest<FriendErrors?> login = this.GetAccessToken();
				yield return login;

				if (login.Error != null)
				{
					yield return new YieldError<FriendErrors?>(login.Error);
				}
			}

			// build json
			Dictionary<string, object> data = new Dictionary<string, object>() {
				{"data", json},
				{"playername", this._playernameController.PlayerName}
			};

			// build url
			string url = string.Format(UpdateInfoCall, 
				ServerUrl, 
				_playernameController.PlayerUuid, 
				this._accessToken.Token);

			// call api
			ApiRequest request = ApiRequest.Post(url, data);
			yield return request;

			if (request.Error != null)
			{
				yield return FriendError(request.Error);
			}
		}

		/// <summary>
		/// After the POST, the name is appended to invited; inviting the same name twice stores it
		/// twice.
		/// </summary>
		private IEnumerator CoInvite(string friendName)
		{
			// request accesstoken if expired
			if (this._accessToken.HasExpired)
			{
				CloudRequest<FriendErrors?> login = this.GetAccessToken();
				yield return login;

				if (login.Error != null)
				{
					yield return new YieldError<FriendErrors?>(login.Error);
				}
			}

			// build url
			string url = string.Format(InviteCall, 
				ServerUrl, 
				_playernameController.PlayerUuid, 
				this._accessToken.Token);

			// build json
			Dictionary<string, object> json = new Dictionary<string, object>() {
				{"friendName", friendName}
			};

			// call api
			ApiRequest request = ApiRequest.Post(url, json);
			yield return request;

			if (request.Error != null)
			{
				yield return FriendError(request.Error);
			}

			invited.Add(friendName);
		}

		private IEnumerator CoUnblock(string friendName)
		{
			// request accesstoken if expired
			if (this._accessToken.HasExpired)
			{
				CloudRequest<FriendErrors?> login = this.GetAccessToken();
				yield return login;

				if (login.Error != null)
				{
					yield return new YieldError<FriendErrors?>(login.Error);
				}
			}

			// build url
			string url = string.Format(UnblockCall, 
				ServerUrl, 
				_playernameController.PlayerUuid, 
				this._accessToken.Token);

			// build json
			Dictionary<string, object> json = new Dictionary<string, object>() {
				{"friendName", friendName}
			};

			// call api
			ApiRequest request = ApiRequest.Post(url, json);
			yield return request;

			if (request.Error != null)
			{
				yield return FriendError(request.Error);
			}

			blocked.Remove(friendName);
		}

		/// <summary>
		/// Accepting adds the friend to the cached friends before dropping the matching incoming
		/// invite.
		/// </summary>
		private IEnumerator CoAccept(IFriend friend)
		{
			// request accesstoken if expired
			if (this._accessToken.HasExpired)
			{
				CloudRequest<FriendErrors?> login = this.GetAccessToken();
				yield return login;

				if (login.Error != null)
				{
					yield return new YieldError<FriendErrors?>(login.Error);
				}
			}

			// build url
			string url = string.Format(AcceptCall, 
				ServerUrl, 
				_playernameController.PlayerUuid, 
				this._accessToken.Token);

			// build json
			Dictionary<string, object> json = new Dictionary<string, object>() {
				{"friendName", friend.FriendName}
			};

			// call api
			ApiRequest request = ApiRequest.Post(url, json);
			yield return request;

			if (request.Error != null)
			{
				yield return FriendError(request.Error);
			}

			friends.Add(friend);
			// The invite is matched by AccountUuid rather than by reference. If none matches, Find
			// returns null and Remove(null) leaves the list unchanged.
			invites.Remove(invites.Find(f => { return ((IFriend)f).AccountUuid == friend.AccountUuid; }));
		}

		private IEnumerator CoBlock(IFriend friend)
		{
			// request accesstoken if expired
			if (this._accessToken.HasExpired)
			{
				CloudRequest<FriendErrors?> login = this.GetAccessToken();
				yield return login;

				if (login.Error != null)
				{
					yield return new YieldError<FriendErrors?>(login.Error);
				}
			}

			// build url
			string url = string.Format(BlockCall, 
				ServerUrl, 
				_playernameController.PlayerUuid, 
				this._accessToken.Token);

			// build json
			Dictionary<string, object> json = new Dictionary<string, object>() {
				{"friendName", friend.FriendName}
			};

			// call api
			ApiRequest request = ApiRequest.Post(url, json);
			yield return request;

			if (request.Error != null)
			{
				yield return FriendError(request.Error);
			}

			blocked.Add(friend.FriendName);
		}

		/// <summary>
		/// Makes two GETs in sequence, friends first and then incoming requests, and refreshes each
		/// cached list from its own response. If a response decodes but lacks its list,
		/// FriendsFromJson returns null and the cached list and events are left untouched.
		/// </summary>
		private IEnumerator CoRefreshLists()
		{
			if (this._accessToken.HasExpired)
			{
				CloudRequest<FriendErrors?> login = this.GetAccessToken();
				yield return login;

				if (login.Error != null)
				{
					yield return new YieldError<FriendErrors?>(login.Error);
				}
			}

			// get friend lists
			ApiRequest friendsRequest = ApiRequest.Get(string.Format(FriendsCall,
                ServerUrl,
                _playernameController.PlayerUuid, 
                this._accessToken.Token));
			yield return friendsRequest;

			if (friendsRequest.Result != null)
			{
				bool validJson = false;
				// Json.Decode reports through the ref flag whether the response text parsed; the
				// flag, not the returned object, decides between update and error.
				object json = Json.Decode(friendsRequest.Result.Data.ToString(), ref validJson);

				if (validJson)
				{
					List<Friend> fs = this.FriendsFromJson(json, FriendsKey);

					if (fs != null)
					{
						// New entries are found before the cache is replaced. Example: cached [A,
						// B] and server [B, C] give friends = [B, C] and an event with [C]; A is
						// dropped with no event.
						List<IFriend> newFriends = this.FindNew(this.TypedList<Friend>(this.friends), fs);
						this.friends = this.ObjectList<Friend>(fs);

						if (newFriends.Count > 0)
						{
							this.FireNewFriendEvent(newFriends);
						}
					}
				}
				else
				{
					Debug.LogError(string.Format("Api call {0} return unexpected json!", FriendsCall));
					yield return new YieldError<FriendErrors?>(FriendErrors.GeneralError);
				}
			}
			else
			{
				yield return FriendError(friendsRequest.Error);
			}

			// get invites
			ApiRequest invitesRequest = ApiRequest.Get(string.Format(InvitesCall, 
				ServerUrl,
				_playernameController.PlayerUuid, 
				this._accessToken.Token));
			yield return invitesRequest;

			if (invitesRequest.Result != null)
			{
				bool validJson = false;
				object json = Json.Decode(invitesRequest.Result.Data.ToString(), ref validJson);

				if (validJson)
				{
					// The server names its list "requests", while the cache stores it under
					// InvitesKey ("invites").
					List<Friend> ivs = this.FriendsFromJson(json, "requests");

					if (ivs != null)
					{
						List<IFriend> newInvites = this.FindNew(this.TypedList<Friend>(this.invites), ivs);
						this.invites = this.ObjectList<Friend>(ivs);
						if (newInvites.Count > 0)
						{
							this.FireNewInviteEvent(newInvites);
						}
					}
				}
				else
				{
					Debug.LogError(string.Format("Api call {0} return unexpected json!", InvitesCall));
					yield return new YieldError<FriendErrors?>(FriendErrors.GeneralError);
				}
			}
			else
			{
				yield return FriendError(invitesRequest.Error);
			}
		}

		/// <summary>
		/// NoInternet maps to FriendErrors.NoInternet without logging. Every other failure logs a
		/// warning, plus an error first for server errors, and maps to GeneralError.
		/// </summary>
		private YieldError<FriendErrors?> FriendError(ApiError error)
		{
			if (error.NoInternet)
			{
				return new YieldError<FriendErrors?>(FriendErrors.NoInternet);
			}

			if (error.ServerError)
			{
				Debug.LogError("Server error in FriendsController: " + error.Error);
			}

			Debug.LogWarning("Api call failed in FriendsController: " + error.Error);
			return new YieldError<FriendErrors?>(FriendErrors.GeneralError);
		}

		/// <summary>
		/// Returns, in server order, each entry of friends whose AccountUuid is absent from
		/// oldFriends. A UUID repeated in friends but missing from oldFriends is returned once per
		/// occurrence. Each check is a linear List.Contains.
		/// </summary>
		private List<IFriend> FindNew(List<Friend> oldFriends, List<Friend> friends)
		{
			List<IFriend> newFriends = new List<IFriend>();
			List<string> accIds = new List<string>();

			foreach (Friend f in oldFriends)
			{
				accIds.Add(f.AccountUuid);
			}

			foreach (Friend f in friends)
			{
				if (!accIds.Contains(f.AccountUuid))
				{
					newFriends.Add(f);
				}
			}

			return newFriends;
		}

		/// <summary>
		/// The stored lists are List&lt;object&gt;, so typed lists are copied element by element in
		/// both directions.
		/// </summary>
		private List<object> ObjectList<T>(List<T> tl)
		{
			List<object> ol = new List<object>();
			foreach (T t in tl)
			{
				ol.Add(t);
			}
			return ol;
		}

		private List<T> TypedList<T>(List<object> ol)
		{
			List<T> tl = new List<T>();
			foreach (object o in ol)
			{
				tl.Add((T)o);
			}
			return tl;
		}

		/// <summary>
		/// Returns null, and so drops the entry, when the value is not an object or has a missing
		/// or empty accountUuid. A missing playerName becomes an empty string, and missing data
		/// becomes an empty game map.
		/// </summary>
		private Friend FriendFromJson(object jsonValue)
		{
			if (jsonValue is Dictionary<string, object>)
			{
				Dictionary<string, object> json = (Dictionary<string, object>)jsonValue;

				string accId = json.GetString("accountUuid", string.Empty);
				string playerName = json.GetString("playerName", string.Empty);
				IDictionary<string, GameInfo> data = GameInfoListFromJson(json.Get("data", new Dictionary<string, object>()));

				if (!string.IsNullOrEmpty(accId))
				{
					return new Friend(accId, playerName, data);
				}
			}
			return null;
		}

		/// <summary>
		/// Entries whose value is not an object are skipped, so the result holds only parseable
		/// games, keyed as in the JSON.
		/// </summary>
		private IDictionary<string, GameInfo> GameInfoListFromJson(object jsonValue)
		{
			var gameInfoList = new Dictionary<string, GameInfo>();

			if (jsonValue is Dictionary<string, object>)
			{
				Dictionary<string, object> json = (Dictionary<string, object>)jsonValue;

				foreach (var kvPair in json)
				{
					GameInfo gameInfo = this.GameInfoFromJson(kvPair.Value);

					if (gameInfo != null)
					{
						gameInfoList.Add(kvPair.Key, gameInfo);
					}
				}
			}

			return gameInfoList;
		}

		private GameInfo GameInfoFromJson(object jsonValue)
		{
			if (jsonValue is Dictionary<string, object>)
			{
				Dictionary<string, object> json = (Dictionary<string, object>)jsonValue;

				string name = json.GetString("gameName", string.Empty);
				// A gameData value that is present but not an object makes this cast throw
				// InvalidCastException.
				IDictionary<string, object> data = (IDictionary<string, object>)json.Get("gameData", new Dictionary<string, object>());

				return new GameInfo(name, data);
			}
			return null;
		}

		/// <summary>
		/// Returns null when the root is not an object or listName is missing or not an array, but
		/// an empty list for an empty array. CoRefreshLists treats null as "keep the cache" and an
		/// empty list as "clear it".
		/// </summary>
		private List<Friend> FriendsFromJson(object json, string listName)
		{
			if (json is Dictionary<string, object>)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)json;

				if (data.ContainsKey(listName) && data[listName] is List<object>)
				{
					List<Friend> friends = new List<Friend>();

					foreach (object o in (List<object>)data[listName])
					{
						Friend f = this.FriendFromJson(o);
						if (f != null)
						{
							friends.Add(f);
						}
					}
						
					return friends;
				}
			}
			return null;
		}

		private List<string> FriendNameFromJson(object json, string listName)
		{
			if (json is Dictionary<string, object>)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)json;

				if (data.ContainsKey(listName) && data[listName] is List<object>)
				{
					List<string> names = new List<string>();

					foreach (object o in (List<object>)data[listName])
					{
						// Non-string entries are skipped rather than converted.
						if (o is string)
						{
							names.Add((string)o);
						}
					}

					return names;
				}
			}
			return null;
		}
	}
}
