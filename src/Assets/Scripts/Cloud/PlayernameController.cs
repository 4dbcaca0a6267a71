/*
 * Manages the identity of this game install, and of the player account linked to it, against the
 * player-name server. Install UUID, install secret, player UUID, player name and refresh token
 * persist in one storage dictionary, while access tokens are held only in memory. Public calls
 * return CloudRequest wrappers around coroutines that chain the steps: registering the install,
 * logging the install in with its UUID and secret, creating an account, logging the player in by
 * password or refresh token, and linking the install to that account. Request and API errors are
 * mapped to PlayernameErrors, and credential rejections log the player out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Cloud.Boomlagoon.JSON;
using IXBERO.Storage;
using UnityEngine;

namespace IXBERO.Cloud
{
	/// <summary>
	/// This controller handles all logic related to Playernames. If an
	/// install updates a playername it also means that a valid game
	/// session is active.
	/// </summary>
	public class PlayernameController : IPlayernameController
	{
		/// <summary>
		/// Every persisted value lives under these keys inside the single dictionary named by
		/// StorageKey.
		/// </summary>
		public const string StorageKey = "playernameController";
		public const string RefreshTokenKey = "refreshToken";
		public const string AccessTokenKey = "accessToken";

		public const string InstallUuidKey = "installUuid";
		public const string PlayerUuidKey = "playerUuid";
		public const string InstallSecretKey = "installSecret";
		public const string PlayerNameKey = "playerName";

		private const string InstallsCall = "{0}/installs";
		/// <summary>
		/// Formatted with the server URL and an access token, which travels in the query string.
		/// </summary>
		private const string AccountsCall = "{0}/accounts?access_token={1}";
		private const string LinkInstallCall = "{0}/installs/link/{1}?access_token={2}";
		/// <summary>
		/// Serves both as the resource placed into the login URL and as the cache key of the
		/// player's account access token.
		/// </summary>
		private const string AccountsResource = "accounts";

		private string _quanoTroGameId;
		private int _buildVersion;
		private string _serverUrl;
		private string _loginUrl;

		//only required to create new installs
		private string _deviceVendorId;

		//This is the unchanging install token used for critical server requests.
		private AccessToken _installAccessToken;

		//This is the player access token, which has a limited lifetime(roughly 1h), but can be exchanged from say refresh token.
		private Dictionary<string, AccessToken> _playerAccessTokens = new Dictionary<string, AccessToken>();

		//This is used to ensure only a single install request is sent at a time.
		private CloudRequest<ApiError> _creatingPlayerLock;
		/// <summary>
		/// Non-null while an install registration is in progress. The coroutine clears it after the
		/// server answers, but the already-registered early exit leaves it set, so later calls get
		/// that finished request back.
		/// </summary>
		private CloudRequest<PlayernameErrors?> _registeringLock;

		public event Action LogoutEvent;

		/// <summary>
		/// Login URLs are built by putting a resource name into _loginUrl, so the accounts token
		/// comes from the login path with "accounts" appended.
		/// </summary>
		public PlayernameController(string quanoTroGameId, int buildVersion, string deviceVendorId)
		{
			_quanoTroGameId = quanoTroGameId;
			_buildVersion = buildVersion;
			_deviceVendorId = deviceVendorId;

			_serverUrl = "https://usernames.gamestudio.example";
			_loginUrl = "https://usernames.gamestudio.example/login/{0}";
		}

		protected virtual void FireLogoutEvent()
		{
			if(LogoutEvent != null)
			{
				LogoutEvent();
			}
		}

		public bool IsLinkedToPlayerName
		{
			get
			{
				// Needs both a stored player UUID and a stored player name; ClearInstall empties
				// only the UUID, which is enough to make this false.
				return !string.IsNullOrEmpty(PlayerUuid) && !string.IsNullOrEmpty(PlayerName);
			}
		}

		public bool IsPlayerLoggedIn
		{
			get
			{
				// Only checks that a refresh token is stored, not that the server still accepts
				// it.
				return !string.IsNullOrEmpty(RefreshToken);
			}
		}

		public bool IsInstallRegistered
		{
			get
			{
				//all install registration state variables need to be set.
				return !string.IsNullOrEmpty(InstallSecret)
					&& !string.IsNullOrEmpty(InstallUuid);
			}
		}

		public string InstallUuid
		{
			get
			{
				// Reading an absent key stores an empty string, so a fresh install reads as empty
				// rather than missing.
				if (!storage.ContainsKey(InstallUuidKey))
				{
					storage[InstallUuidKey] = String.Empty;
				}
				return (string)storage[InstallUuidKey];
			}
			private set
			{
				storage[InstallUuidKey] = value;
			}
		}

		public string InstallSecret
		{
			get
			{
				if (!storage.ContainsKey(InstallSecretKey))
				{
					storage[InstallSecretKey] = String.Empty;
				}
				return (string)storage[InstallSecretKey];
			}
			private set
			{
				storage[InstallSecretKey] = value;
			}
		}

		public string PlayerUuid
		{
			get
			{
				if (!storage.ContainsKey(PlayerUuidKey))
				{
					storage[PlayerUuidKey] = String.Empty;
				}
				return (string)storage[PlayerUuidKey];
			}
			private set
			{
				storage[PlayerUuidKey] = value;
			}
		}

		public string PlayerName
		{
			get
			{
				if (!storage.ContainsKey(PlayerNameKey))
				{
					storage[PlayerNameKey] = String.Empty;
				}
				return (string)storage[PlayerNameKey];
			}
			private set
			{
				storage[PlayerNameKey] = value;
			}
		}

		private Dictionary<string, object> storage
		{
			get
			{
				// Looked up again on every access rather than cached, so each property reads the
				// dictionary currently held by the Forever storage.
				return Storage.Storage.Get(StorageLifecycle.Forever).GetDictionary(StorageKey);
			}
		}

		private string RefreshToken
		{
			get
			{
				if (!storage.ContainsKey(RefreshTokenKey))
				{
					storage[RefreshTokenKey] = String.Empty;
				}
				return (string)storage[RefreshTokenKey];
			}
			set
			{
				storage[RefreshTokenKey] = value;
			}
		}

		private bool HasPlayerAccessToken
		{
			get
			{
				// Only the token cached under the accounts resource is checked.
				return(_playerAccessTokens.ContainsKey(AccountsResource) && _playerAccessTokens[AccountsResource] != null && !_playerAccessTokens[AccountsResource].HasExpired);
			}
		}

		private bool HasInstallAccessToken
		{
			get
			{
				return (_installAccessToken != null && !_installAccessToken.HasExpired);
			}
		}

		private string DeviceVendorId
		{
			get
			{
				return _deviceVendorId;
			}
		}

		public bool IsValidPlayername(string playername)
		{
			// Accepts 3 to 25 characters with none of the six bracket characters, so "ab" fails on
			// length and "a[b]c" fails on the brackets.
			return !string.IsNullOrEmpty(playername)
				&& playername.Length > 2
				&& playername.Length <= 25
				&& playername.IndexOfAny("{}()[]".ToCharArray()) == -1;
		}

		public bool IsValidPassword(string password)
		{
			// At least five characters.
			return !string.IsNullOrEmpty(password)
				&& password.Length > 4;
		}

		/// <summary>
		/// Cached tokens are invalidated but stay in the dictionary, so UpdateAccessTokenCache can
		/// still compare against them; install registration is left untouched.
		/// </summary>
		public void LogOutPlayer()
		{
			foreach (IXBERO.Cloud.AccessToken token in _playerAccessTokens.Values)
			{
				token.Invalidate();
			}

			RefreshToken = string.Empty;
			FireLogoutEvent();
		}

		/// <summary>
		/// Logs out first, which fires LogoutEvent, then forgets the install identity so the next
		/// registration creates a new install; PlayerName stays stored.
		/// </summary>
		public void ClearInstall()
		{
			LogOutPlayer();
			InstallUuid = string.Empty;
			InstallSecret = string.Empty;
			PlayerUuid = string.Empty;
		}

		/// <summary>
		/// Each call starts a new coroutine; the token arrives as the request's result, or a
		/// PlayernameErrors value arrives as its error.
		/// </summary>
		public CloudRequest<IAccessToken, PlayernameErrors?> RequestPlayerAccessToken(string resourceName)
		{
			return new CloudRequest<IAccessToken, PlayernameErrors?>(
				CoRequestPlayerAccessToken(resourceName)
			);
		}

		public CloudRequest<IAccessToken, PlayernameErrors?> RequestInstallAccessToken(string resourceName)
		{
			return new CloudRequest<IAccessToken, PlayernameErrors?>(
				CoRequestInstallAccessToken(resourceName)
			);
		}

		/// <summary>
		/// Registers this install with the server. Only a single registration request runs at a time.
		/// </summary>
		public CloudRequest<PlayernameErrors?> RegisterInstall()
		{
			if (_registeringLock == null)
			{
				_registeringLock = new CloudRequest<PlayernameErrors?>(CoRegisterInstall());
			}
			return _registeringLock;
		}

		/// <summary>
		/// Creates a playername for the installation and logs in.
		/// </summary>
		/// <param name="username">Username to create the playername with.</param>
		/// <param name="password">Password to create the playername with.</param>
		public CloudRequest<PlayernameErrors?> CreatePlayerName(string username, string password)
		{
			return new CloudRequest<PlayernameErrors?>(CoCreateAndLogin(username, password));
		}

		/// <summary>
		/// Links the current install grid session the provided playername and login-credentials.
		/// Can be used to migrate sessions across multiple installs.
		/// </summary>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		public CloudRequest<PlayernameErrors?> LinkToPlayerName(string username, string password)
		{
			return new CloudRequest<PlayernameErrors?>(CoLoginAndLink(username, password));
		}

		private CloudRequest<ApiError> LoginInstall(string installUuid, string installSecret)
		{
			return new CloudRequest<ApiError>(CoLoginInstall(installUuid, installSecret));
		}

		private IEnumerator CoLoginInstall(string installUuid, string installSecret)
		{
			// Skipped while the cached install token is unexpired, in which case the coroutine
			// yields nothing and reports no error.
			if (!HasInstallAccessToken)
			{
				string scope = "read-write";
				OAuthRequest request = OAuthRequest.LoginPassword(
					string.Format(_loginUrl, AccountsResource),
					installUuid,
					installSecret,
					scope
				);
				yield return request;

				if (request.Result != null)
				{
					_installAccessToken = request.Result.AccessToken;
				}
				else
				{
					// On failure the previous install token is replaced, and the ApiError is
					// passed on unchanged for the caller to map.
					_installAccessToken = new AccessToken();
					yield return new YieldError<ApiError>(request.Error);
				}
			}
		}

		private CloudRequest<ApiError> LoginPlayer(string playerRefreshToken)
		{
			return new CloudRequest<ApiError>(CoLoginPlayer(playerRefreshToken));
		}

		private IEnumerator CoLoginPlayer(string playerRefreshToken)
		{
			string scope = "read-write";
			OAuthRequest request = OAuthRequest.LoginRefreshToken(
				string.Format(_loginUrl, AccountsResource),
				playerRefreshToken,
				scope
			);
			yield return request;

			if (request.Result != null)
			{
				UpdateAccessTokenCache(AccountsResource, request.Result.AccessToken);
				RefreshToken = request.Result.RefreshToken;
			}
			else
			{
				// An API-format rejection, which is neither a network nor a server error, means
				// the refresh token is no longer accepted, so the player is logged out; network
				// and server failures keep the session.
				if(!request.Error.NoInternet && !request.Error.ServerError)
				{
					LogOutPlayer();
				}
				yield return new YieldError<ApiError>(request.Error);
			}
		}

		private IEnumerator CoRequestPlayerAccessToken(string resourceName)
		{
			if (IsPlayerLoggedIn && IsInstallRegistered)
			{
				// The player token is scoped to this install, so an install UUID of "abc" asks for
				// "read-write:abc".
				string scope = string.Format("read-write:{0}", InstallUuid);
				OAuthRequest request = OAuthRequest.LoginRefreshToken(
					string.Format(_loginUrl, resourceName),
					RefreshToken,
					scope
				);
				yield return request;

				if (request.Result != null)
				{
					// The refresh token from the response replaces the stored one before the
					// access token is cached under the requested resource and handed back.
					RefreshToken = request.Result.RefreshToken;
					UpdateAccessTokenCache(resourceName, request.Result.AccessToken);
					yield return new YieldResult<IAccessToken>(request.Result.AccessToken);
				}
				else if(request.Error != null)
				{
					if (request.Error.NoInternet)
					{
						yield return new YieldError<PlayernameErrors?>(PlayernameErrors.NoInternet);
					}
					else if (request.Error.ServerError)
					{
						Debug.LogError("Server error:" + request.Error.Error);
						yield return new YieldError<PlayernameErrors?>(PlayernameErrors.GeneralError);
					}
					else
					{
						LogOutPlayer();
						yield return new YieldError<PlayernameErrors?>(PlayernameErrors.LostValidRefreshToken);
					}
				}
				else
				{
					// A missing result with no error is also treated as a lost session.
					LogOutPlayer();
					yield return new YieldError<PlayernameErrors?>(PlayernameErrors.LostValidRefreshToken);
				}
			}
			else
			{
				// Without a stored refresh token and a registered install, no request is sent.
				yield return new YieldError<PlayernameErrors?>(PlayernameErrors.LostValidRefreshToken);
			}
		}

		private IEnumerator CoRequestInstallAccessToken(string resourceName)
		{
			// Install tokens are fetched fresh on each call and are not cached; the install UUID
			// and secret act as the password-grant credentials.
			if (IsInstallRegistered)
			{
				string scope = "read-write";
				OAuthRequest request = OAuthRequest.LoginPassword(
					string.Format(_loginUrl, resourceName),
					InstallUuid,
					InstallSecret,
					scope
				);
				yield return request;

				if (request.Result != null)
				{
					yield return new YieldResult<IAccessToken>(request.Result.AccessToken);
				}
				else
				{
					if (request.Error.NoInternet)
					{
						yield return new YieldError<PlayernameErrors?>(PlayernameErrors.NoInternet);
					}
					else if (request.Error.ServerError)
					{
						Debug.LogError("Server error:" + request.Error.Error);
						yield return new YieldError<PlayernameErrors?>(PlayernameErrors.GeneralError);
					}
					else
					{
						// A credential rejection of the install's UUID and secret also logs the
						// player out and is reported as LostValidRefreshToken.
						Debug.LogWarning("Playernames lost Refresh token! Message:" + request.Error.Error);
						LogOutPlayer();
						yield return new YieldError<PlayernameErrors?>(PlayernameErrors.LostValidRefreshToken);
					}
				}
			}
			else
			{
				yield return new YieldError<PlayernameErrors?>(PlayernameErrors.LostValidRefreshToken);
			}
		}

		private IEnumerator CoLoginAndLink(string username, string password)
		{
			// Registration runs first if needed; RegisterInstall returns the in-flight request
			// when one is already running, so concurrent callers share it.
			if (!IsInstallRegistered)
			{
				CloudRequest<PlayernameErrors?> reg = RegisterInstall();
				yield return reg;
				if (reg.Error != null)
				{
					yield return new YieldError<PlayernameErrors?>(reg.Error);
				}
			}

			//always force a login as we lost any error reporting for the CreatePlayerName call and might be talking to the wrong player account
			CloudRequest<ApiError> log = LoginPlayer(username, password);
			yield return log;
			// The password login leaves the account access token under AccountsResource, which the
			// link step reads directly.
			if (log.Error != null)
			{
				yield return CheckErrors(log.Error);
			}

			// Relinks when no link is stored or when the stored name differs from the login name
			// by an exact, case-sensitive comparison, so a differently cased name also triggers a
			// relink.
			if (!IsLinkedToPlayerName || username != PlayerName)
			{
				if (username != PlayerName)
				{
					Debug.LogWarning("Game already linked to other player! Relinking to new player name.");
				}

				CloudRequest<ApiError> link = LinkInstallToPlayerName(_playerAccessTokens[AccountsResource], InstallUuid, InstallSecret);
				yield return link;
				if (link.Error != null)
				{
					yield return CheckErrors(link.Error);
				}
			}
		}

		/// <summary>
		/// The order matters: an account can only be created with an install access token, that
		/// token needs a registered install's UUID and secret, and the final password login stores
		/// the refresh token.
		/// </summary>
		private IEnumerator CoCreateAndLogin(string username, string password)
		{
			//first create new install
			if (!IsInstallRegistered)
			{
				CloudRequest<PlayernameErrors?> reg = RegisterInstall();
				yield return reg;
				if (reg.Error != null)
				{
					yield return new YieldError<PlayernameErrors?>(reg.Error);
				}
			}

			//then authenticate the install
			if (!HasInstallAccessToken)
			{
				CloudRequest<ApiError> log = LoginInstall(InstallUuid, InstallSecret);
				yield return log;
				if (log.Error != null)
				{
					yield return CheckErrors(log.Error);
				}
			}

			//then create the username
			CloudRequest<ApiError> create = CreatePlayer(_installAccessToken, username, password);
			// CreatePlayer hands back an in-flight creation if one exists, in which case this
			// call's username and password are not used.
			yield return create;
			if (create.Error != null)
			{
				yield return CheckErrors(create.Error);
			}

			//then log in the user
			CloudRequest<ApiError> loginPlayer = LoginPlayer(username, password);
			yield return loginPlayer;
			if (loginPlayer.Error != null)
			{
				yield return CheckErrors(loginPlayer.Error);
			}
		}

		/// <summary>
		/// Network failures map to NoInternet and server failures to GeneralError. Otherwise the
		/// numeric error code is cast straight to PlayernameErrors, only the four player-facing
		/// codes pass through, and any other code is logged and reported as GeneralError.
		/// </summary>
		private YieldError<PlayernameErrors?> CheckErrors(ApiError error)
		{
			if (error.NoInternet)
			{
				return new YieldError<PlayernameErrors?>(PlayernameErrors.NoInternet);
			}
			else if (error.ServerError)
			{
				Debug.LogError("Server error:" + error.Error);
				return new YieldError<PlayernameErrors?>(PlayernameErrors.GeneralError);
			}
			else
			{
				switch ((PlayernameErrors)error.ErrorCode)
				{
					case PlayernameErrors.DuplicatePlayername:
					case PlayernameErrors.ProfanePlayername:
					case PlayernameErrors.PlayernameNotFound:
					case PlayernameErrors.IncorrectPassword:
						return new YieldError<PlayernameErrors?>((PlayernameErrors)error.ErrorCode);

					default:
						Debug.LogError("Server returned unexpected error code (" + error.ErrorCode + "):" + error.Error);
						return new YieldError<PlayernameErrors?>(PlayernameErrors.GeneralError);
				}
			}
		}

		private CloudRequest<ApiError> LoginPlayer(string username, string password)
		{
			return new CloudRequest<ApiError>(CoLoginPlayer(username, password));
		}

		private IEnumerator CoLoginPlayer(string username, string password)
		{
			// A previous player session is logged out before the new login, so LogoutEvent fires
			// even if the new login then fails.
			if(IsPlayerLoggedIn)
			{
				LogOutPlayer();
			}

			string scope = "read-write";
			OAuthRequest request = OAuthRequest.LoginPassword(
				string.Format(_loginUrl, AccountsResource),
				username,
				password,
				scope
			);
			yield return request;

			if (request.Result != null)
			{
				UpdateAccessTokenCache(AccountsResource, request.Result.AccessToken);
				RefreshToken = request.Result.RefreshToken;
			}
			else
			{
				// Unlike the refresh-token login, a rejected password does not log anyone out
				// here, because the earlier logout already ended the old session.
				yield return new YieldError<ApiError>(request.Error);
			}
		}

		private IEnumerator CoRegisterInstall()
		{
			if(IsInstallRegistered)
			{
				Debug.LogWarning("This install is allready registered. Doing nothing!");
				yield break;
			}

			string url = string.Format(InstallsCall, _serverUrl);
			JSONValue json = jsonInstall();
			// The body carries the game ID, vendor ID and device info; the build version and game
			// ID are also passed to ApiRequest.Post.
			ApiRequest request = ApiRequest.Post(url, json, _buildVersion.ToString(), _quanoTroGameId);
			yield return request;

			if (request.Result != null)
			{
				JSONValue response = request.Result.Data;
				if (response.Type == JSONValueType.Object)
				{
					JSONObject data = response.Obj;
					// The server's secret and sagId fields become the install credentials that
					// IsInstallRegistered checks.
					InstallSecret = data.GetString("secret");
					InstallUuid = data.GetString("sagId");
					// Every answered path clears the lock, so a later RegisterInstall can start a
					// new request.
					_registeringLock = null;
				}
				else
				{
					Debug.LogError(url + " returned " + response.Type.ToString() + " but was expecting " + JSONValueType.Object.ToString());
					_registeringLock = null;
					yield return new YieldError<PlayernameErrors?>(PlayernameErrors.GeneralError);
				}
			}
			else
			{
				// Only connection failures are logged as warnings; other failures are logged as
				// errors before mapping.
				if (!request.Error.NoInternet)
				{
					Debug.LogError("PlayernameController.CoRegisterInstall failed with: " + request.Error.Error);
				}
				else
				{
					Debug.LogWarning(string.Format("PlayernameController.CoRegisterInstall failed with no internet: '{0}'", request.Error.Error));
				}
				_registeringLock = null;
				yield return CheckErrors(request.Error);
			}
		}

		private CloudRequest<ApiError> LinkInstallToPlayerName(AccessToken playerAccessToken, string installUuid, string installSecret)
		{
			return new CloudRequest<ApiError>(CoLinkInstallToPlayerName(playerAccessToken, installUuid, installSecret));
		}

		private IEnumerator CoLinkInstallToPlayerName(IAccessToken playerAccessToken, string installUuid, string installSecret)
		{
			// The player access token is placed in the query string, and the error message below
			// rebuilds the URL with "***" in its place.
			string url = string.Format(LinkInstallCall, _serverUrl, installUuid, playerAccessToken.Token);
			JSONValue json = new JSONValue(new JSONObject()
				{
					{"install_secret", new JSONValue(installSecret)}
				}
			);
			ApiRequest request = ApiRequest.Post(url, json, _buildVersion.ToString(), _quanoTroGameId);
			yield return request;

			if (request.Result != null)
			{
				JSONValue response = request.Result.Data;
				if (response.Type == JSONValueType.Object)
				{
					JSONObject data = response.Obj;
					// PlayerUuid comes from accountUuid and PlayerName from the playerName field;
					// each is empty if absent, which leaves IsLinkedToPlayerName false.
					PlayerUuid = JSONParse.StringField(data, "accountUuid", string.Empty);
					PlayerName = JSONParse.StringField(data, PlayerNameKey, string.Empty);
				}
				else
				{
					// Any failed link clears PlayerUuid, which unlinks the install locally even if
					// it was linked before.
					PlayerUuid = string.Empty;
					yield return new YieldError<ApiError>(
						new ApiError()
						{
							Status = 0,
							Error = string.Format(LinkInstallCall, _serverUrl, installUuid, "***") + " returned " + response.Type.ToString() + " but was expecting " + JSONValueType.Object.ToString(),
							ErrorCode = 0,
							ServerError = true
						}
					);
				}
			}
			else
			{
				PlayerUuid = string.Empty;
				yield return new YieldError<ApiError>(request.Error);
			}
		}

		private CloudRequest<ApiError> CreatePlayer(IAccessToken installAccessToken, string username, string password)
		{
			// Only one creation runs at a time; while _creatingPlayerLock is set, later calls get
			// the running request regardless of their arguments.
			if (_creatingPlayerLock == null)
			{
				_creatingPlayerLock = new CloudRequest<ApiError>(CoCreatePlayerName(installAccessToken, username, password));
			}
			return _creatingPlayerLock;
		}

		/// <summary>
		/// This coroutine handles the requesting of a new player name in an asynchronous fashion.
		/// </summary>
		/// <returns>The create player name.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		private IEnumerator CoCreatePlayerName(IAccessToken installAccessToken, string username, string password)
		{
			string url = string.Format(AccountsCall, _serverUrl, installAccessToken.Token);
			// The email is sent empty and the aweber subscription as false.
			JSONValue json = jsonPlayer(username, password, string.Empty, false);
			ApiRequest request = ApiRequest.Post(url, json, _buildVersion.ToString(), _quanoTroGameId);
			yield return request;

			if (request.Result != null)
			{
				JSONValue response = request.Result.Data;
				PlayerNameData data = PlayerNameData.fromJson(response);

				if (data != null)
				{
					// A successful creation records the new account locally before any link call.
					PlayerUuid = data.AccountUuid;
					PlayerName = data.Playername;
					_creatingPlayerLock = null;
				}
				else
				{
					_creatingPlayerLock = null;
					yield return new YieldError<ApiError>(
						new ApiError()
						{
							Status = 0,
							Error = string.Format(AccountsCall, _serverUrl, "***") + " returned " + response.Type.ToString() + " but was expecting " + JSONValueType.Object.ToString(),
							ErrorCode = 0,
							ServerError = true
						}
					);
				}
			}
			else
			{
				_creatingPlayerLock = null;
				yield return new YieldError<ApiError>(request.Error);
			}
		}

		private JSONValue jsonInstall()
		{
			return new JSONValue(new JSONObject() {
				{ "gameId", new JSONValue(_quanoTroGameId) },
				{ "deviceVendorId", new JSONValue(DeviceVendorId) },
				{ "deviceInfo", jsonDeviceInfo() }
			});
		}

		private JSONValue jsonPlayer(string username, string password, string email, bool aweber)
		{
			return new JSONValue(new JSONObject() {
				{ "username", new JSONValue(username) },
				{ "email", new JSONValue(email) },
				{ "password", new JSONValue(password) },
				{ "aweberSubscription", new JSONValue(aweber) }
			});
		}

		private JSONValue jsonDeviceInfo()
		{
			// Device details come from Unity's Application and SystemInfo, with enums sent as
			// their names.
			return new JSONValue(new JSONObject() {
				{ "devicePlatform", new JSONValue(Application.platform.ToString()) },
				{ "deviceHardware", new JSONValue(SystemInfo.deviceModel) },
				{ "deviceOs", new JSONValue(SystemInfo.operatingSystem) },
				{ "deviceType", new JSONValue(SystemInfo.deviceType.ToString()) }
			});
		}

		private void UpdateAccessTokenCache(string resource, AccessToken newToken)
		{
			// A replaced token is invalidated only when its token string differs, so receiving the
			// same token again keeps it valid.
			if (_playerAccessTokens.ContainsKey(resource) && newToken.Token != _playerAccessTokens[resource].Token)
			{
				_playerAccessTokens[resource].Invalidate();
			}
			_playerAccessTokens[resource] = newToken;
		}
	}
}
