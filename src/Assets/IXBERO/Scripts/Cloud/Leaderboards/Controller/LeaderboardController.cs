/*
 * Keeps cached pages of a global and a per-country leaderboard in game-lifecycle storage,
 * downloads those pages from the server and posts the player's score. Fetch coroutines run through
 * CloudRequestRunner and each writes one Leaderboard into the global or country cache under its
 * page number. The Get methods build boards only from those cached pages and make no network
 * calls. Posting a score stores the page and rank the server returns. Those values decide which
 * pages around the player are fetched next and whether the player counts as being in the top.
 * Access tokens come from IPlayernameController and are requested only when the held token is
 * missing, expired or empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using IXBERO.Cloud.Boomlagoon.JSON;
using IXBERO.Cloud.Crypto;
using IXBERO.Storage;
using UnityEngine;

namespace IXBERO.Cloud
{
	/// <summary>
	/// Leaderboard controller.
	/// </summary>
	public class LeaderboardController : ILeaderboardController
	{

		/// <summary>
		/// All of this controller's state lives in one dictionary under this key in game-lifecycle
		/// storage; the other Key constants name entries inside that dictionary.
		/// </summary>
		public const string StorageKey = "leaderboardController";

		[Obsolete] public const string RefreshTokenKey = "refreshToken2";
		[Obsolete] public const string InstallUuidKey = "installUuid";
		[Obsolete] public const string AccessTokenKey = "accessToken";
		[Obsolete] public const string ScopeKey = "oauthScope";
		public const string LeaderboardsKey = "leaderboardpages1";
		public const string LeaderboardPageKey = "LeaderboardPage1";
		public const string GobalRankKey = "GobalRank";
		public const string CountryRankKey = "CountryRank";
		
		public const string CountryBoardsCacheKey = "CountryBoardsCache1";
		public const string CountryPageKey = "CountryPage1";
		
		public const string VotesResetAtKey = "VotesResetAt";
		public const string VotesLeftKey = "VotesLeft";

        /// <summary>
        /// URL templates. The fetch calls take server URL, board name and game id, then the page
        /// for the global board, or the country code and then the page for a country board. The
        /// store and vote calls put the access token in the query string.
        /// </summary>
        private const string GetLeaderboardsCall = "{0}/leaderboards/{1}/{2}/{3}";
        private const string GetCountryLeaderboardsCall = "{0}/leaderboards/{1}/{2}/{3}/{4}";
        private const string StoreLeaderboardsCall = "{0}/leaderboards/records?access_token={1}";
        private const string VoteCall = "{0}/leaderboards/vote/{1}?access_token={2}&voteUp={3}";
		private string _serverUrl = null;
		private string _loginUrl = null;
		private IPlayernameController _playernames = null;
		private string _quanoTroGameId = "YOUR_GAME_ID";

		private int _buildVersion = 0;
		/// <summary>
		/// Records per page. It is used both to work out how many pages cover the top and as the
		/// page size of every cached Leaderboard.
		/// </summary>
		private int _pageSize = 20;
		private int _leaderboardTopSize = 100;
		/// <summary>
		/// Seconds that periodicUpdate waits between rounds of fetches.
		/// </summary>
		private int _refreshCacheEvery = 0;
		private string _boardName = "boards";
		private string _countryCode = "xx";

		/// <summary>
		/// Begins as an empty AccessToken, so HasAccessToken is false until CoLogin stores a token
		/// from IPlayernameController.
		/// </summary>
		private IAccessToken _accessToken = new AccessToken();
		
		
		public LeaderboardController(IPlayernameController playernames, string boardName, string countryCode, int leaderboardTopSize, int syncLeaderboardsEverySeconds, string quanoTroGameId, int buildVersion)
		{
			_leaderboardTopSize = leaderboardTopSize;
			_refreshCacheEvery = syncLeaderboardsEverySeconds;
			_quanoTroGameId = quanoTroGameId;
			_buildVersion = buildVersion;
			_boardName = boardName;
			_countryCode = countryCode;
			_playernames = playernames;
			_serverUrl = "https://leaderboards.example";
			_loginUrl = "https://usernames.example/login/leaderboards";

		}
		
		[Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames for all login features.")]	
		public event Action LoginLostEvent;

		[Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames for all login features.")]	
		private void FireLoginLostEvent()
		{
			if (LoginLostEvent != null)
			{
				LoginLostEvent();
			}
		}

		/// <summary>
		/// Looked up again on every access. Every property below reads and writes through it, so
		/// its values last as long as the Game storage lifecycle does.
		/// </summary>
		private Dictionary<string, object> storage
		{
			get { return IXBERO.Storage.Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey); }
		}

		/// <summary>
		/// Caches of Leaderboard pages keyed by the page number written as a string, for example
		/// "3".
		/// </summary>
		private class Leaderboards : StorableDictionary<Leaderboard> {}
		
		private Leaderboards GlobalBoardsCache
		{
			get
			{
				// A missing entry, or one of another type, is replaced by an empty cache, so
				// callers never receive null.
				if(!storage.ContainsKey(LeaderboardsKey) || !(storage[LeaderboardsKey] is Leaderboards))
					storage[LeaderboardsKey] = new Leaderboards();
				return storage[LeaderboardsKey] as Leaderboards;
			}
			set
			{
				storage[LeaderboardsKey] = value;
			}
		}
		
		private int Page
		{
			get
			{
				// -1 means no page is known yet because no score has been posted; GlobalLocalPages
				// then returns no pages.
				if(storage.ContainsKey(LeaderboardPageKey))
					return (int) storage[LeaderboardPageKey];
				return -1;
			}
			set { storage[LeaderboardPageKey] = value; }
		}

		[Obsolete] 
		private string InstallUuid
		{
			get
			{
				if(!storage.ContainsKey(InstallUuidKey))
					storage[InstallUuidKey] = string.Empty;
				return (string) storage[InstallUuidKey];
			}
			set { storage[InstallUuidKey] = value; }
		}

		[Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames, and shouldn't need Refreshtokens")]
		private string RefreshToken
		{
			get
			{			
				if(!storage.ContainsKey(RefreshTokenKey))
					storage[RefreshTokenKey] = string.Empty;
				return storage[RefreshTokenKey] as string;
			}
			set { storage[RefreshTokenKey] = value; }
		}

		[Obsolete]
		private string Scope
		{
			get { 
				if(!storage.ContainsKey(ScopeKey))
					storage[ScopeKey] = string.Empty;
				return (string) storage[ScopeKey];
			}
			set
			{
				storage[ScopeKey] = value;
			}
		}

		private bool HasAccessToken
		{
			// A token counts only if it exists, has not expired and has non-empty text; any other
			// state makes callers log in first.
			get { return _accessToken != null && !_accessToken.HasExpired && !string.IsNullOrEmpty(_accessToken.Token); }
		}

		/// <summary>
		/// Ceiling division. A top size of 100 with 20 per page gives (100 + 19) / 20 = 5 pages,
		/// and a top size of 101 gives 120 / 20 = 6.
		/// </summary>
		private int LeaderboardTopPages { get { return ((_leaderboardTopSize + _pageSize - 1) / _pageSize); } }
		
		[Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames for all login features.")]	
		public bool IsLoggedIn
		{
			get { return !string.IsNullOrEmpty(RefreshToken); }
		}

		[Obsolete("Currently not used.")]
		public DateTime VotesResetAt
		{
			get
			{
				if(storage.ContainsKey(VotesResetAtKey))
					return (DateTime) storage[VotesResetAtKey];
				return DateTime.UtcNow;
			}
			private set { storage[VotesResetAtKey] = value; }
		}

		[Obsolete("Currently not used.")]
		public int VotesLeft
		{
			get
			{
				if(storage.ContainsKey(VotesLeftKey))
					return (int) storage[VotesLeftKey];
				return -1;
			}
			private set { storage[VotesLeftKey] = value; }
		}

		public bool InCountryTop
		{
			// A rank of -1 (unknown) is never in the top. With a top size of 100, rank 100 is in
			// the top and rank 101 is not.
			get { return CountryRank >= 0 && CountryRank <= _leaderboardTopSize; }
		}

		public bool InGlobalTop
		{
			get { return GlobalRank >= 0 && GlobalRank <= _leaderboardTopSize; }
		}

		private Leaderboards CountryBoardsCache
		{
			get
			{
				if(!storage.ContainsKey(CountryBoardsCacheKey) || !(storage[CountryBoardsCacheKey] is Leaderboards))
					storage[CountryBoardsCacheKey] = new Leaderboards();
				return storage[CountryBoardsCacheKey] as Leaderboards;
			}
			set { storage[CountryBoardsCacheKey] = value; }
		}

		private int CountryPage
		{
			get
			{
				if(storage.ContainsKey(CountryPageKey))
					return (int) storage[CountryPageKey];
				return -1;
			}
			set { storage[CountryPageKey] = value; }
		}
		
		public int GlobalRank
		{
			get
			{
				if(storage.ContainsKey(GobalRankKey))
					return (int) storage[GobalRankKey];
				return -1;
			}
			private set { storage[GobalRankKey] = value; }
		}

		public int CountryRank
		{
			get
			{
				if(storage.ContainsKey(CountryRankKey))
					return (int) storage[CountryRankKey];
				return -1;
			}
			private set { storage[CountryRankKey] = value; }
		}

		
		[Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames to get access tokens.")]
		public CloudRequest<LeaderboardErrors?> Login(string username, string password, string installUuid)
		{
			return new CloudRequest<LeaderboardErrors?>(CoLogin(username, password, installUuid));
		}

		[Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames to get access tokens.")]
		public void LogOut()
		{
			_accessToken = new AccessToken();
			RefreshToken = string.Empty;
			InstallUuid = string.Empty;
			Scope = string.Empty;
			Page = -1;
			CountryPage = -1;
		}

		/// <summary>
		/// Returns an empty board when the player is not logged in or already appears on the top
		/// board. Otherwise it joins the cached pages around the player's page, capped at 60
		/// entries, which is three pages of 20.
		/// </summary>
		public Leaderboard GetGlobalLocal()
		{
			if(_playernames.IsPlayerLoggedIn && !InGlobalTop)
				return CollectAndCreateBoard(60, GlobalBoardsCache, GlobalLocalPages());
			return new Leaderboard();
		}

		public Leaderboard GetCountryLocal()
		{
			if(_playernames.IsPlayerLoggedIn && !InCountryTop)
				return CollectAndCreateBoard(60, CountryBoardsCache, CountyLocalPages());
			return new Leaderboard();
		}

		/// <summary>
		/// Built only from whatever top pages are already cached, so it can be partial or empty
		/// until UpdateLeaderboards or the periodic sync has filled the cache.
		/// </summary>
		public Leaderboard GetGlobalTop()
		{
			return CollectAndCreateBoard(_leaderboardTopSize, GlobalBoardsCache, TopPages());
		}

		public Leaderboard GetCountryTop()
		{
			return CollectAndCreateBoard(_leaderboardTopSize, CountryBoardsCache, TopPages());
		}

		/// <summary>
		/// Fetches every needed page once, one page after another; the returned instruction lets a
		/// caller yield until the fetches are done.
		/// </summary>
		public CustomYieldInstruction UpdateLeaderboards()
		{
			return CloudRequestRunner.StartCoroutine(CoUpdateLeaderboards());
		}

		/// <summary>
		/// Starts an endless refresh loop. Each call starts one more loop.
		/// </summary>
		public void StartLeaderboardSync()
		{
			CloudRequestRunner.StartCoroutine(periodicUpdate());
		}
		public CustomYieldInstruction UpdateScore(IScoreRecord record)
		{
			return CloudRequestRunner.StartCoroutine(CoUpdateLeaderboardScore(record));
		}
		
		private CloudRequest<LeaderboardErrors?> Login()
		{
			return new CloudRequest<LeaderboardErrors?>(CoLogin());
		}

        /// <summary>
        /// Concatenates the four scores, the country code, the game uuid, the sagid and a literal
        /// "2", in that order, then signs the result with CreateToken. Changing the order or any
        /// part changes the signature.
        /// </summary>
        public string SignRecord(IScoreRecord record, string leaderboardSecret)
        {
            string message = record.PrimaryScore.ToString() + record.SecondaryScore.ToString() + record.TertiaryScore.ToString() + record.QuaternaryScore.ToString() + record.CountryCode + record.GameUuid + record.Sagid + "2";
            return CreateToken(message, leaderboardSecret);
        }
		
		public CloudRequest<LeaderboardErrors?> Vote(string installUuid, bool upVote)
		{
			return new CloudRequest<LeaderboardErrors?>(CoVote(installUuid, upVote));
		}

		/// <summary>
		/// Logs in first when no valid token is held. The URL carries the player's install uuid
		/// from IPlayernameController, while the body sends the installUuid argument under the
		/// "installUuid" key.
		/// </summary>
		public IEnumerator CoVote(string installUuid, bool upVote)
		{
			if(!HasAccessToken)
			{
				var loginRequest = Login();
				yield return loginRequest;
				
				if(loginRequest.Error != null)
					yield return new YieldError<LeaderboardErrors?>(loginRequest.Error);
			}

			
			var call = string.Format(VoteCall, _serverUrl, _playernames.InstallUuid, _accessToken.Token, upVote ? "true" : "false");
			var body = new JSONObject();
			body.Add(InstallUuidKey, installUuid);
			var request = ApiRequest.Post(call, body, _buildVersion.ToString(), _quanoTroGameId);
			yield return request;
			
			if (request.Result != null)
			{
                JSONValue json = request.Result.Data;
				Debug.LogWarning("TODO: save votes left: " + json);
			}
			else if(request.Error != null)
			{
				// Status 0 is treated as no connection and reported as NoInternet; any other
				// status is reported as GeneralError.
				if(request.Error.Status == 0)
				{
					Debug.Log("Failed to update leaderboard record. Message:" + request.Error.Error);
					yield return new YieldError<LeaderboardErrors?>(LeaderboardErrors.NoInternet);
				}
				else
				{
					Debug.LogError("Post record (" + request.Error.Status + "): " + request.Error.Error);
					yield return new YieldError<LeaderboardErrors?>(LeaderboardErrors.GeneralError);
				}
			}
		}

		/// <summary>
		/// Requests a token with the "leaderboards" scope from IPlayernameController and does
		/// nothing when a valid token is already held. Failures are reported by yielding YieldError
		/// values.
		/// </summary>
		private IEnumerator CoLogin()
		{
			if(!HasAccessToken)
			{
				var login = _playernames.RequestPlayerAccessToken("leaderboards");
				yield return login;
				
				if(login.Result != null)
				{
					_accessToken = login.Result;
					// A returned token that still fails HasAccessToken, because it is empty or
					// expired, is reported as GeneralError.
					if(!HasAccessToken)
					{
						Debug.LogError("Leaderboards received invalid access token from _playernames.");
						yield return new YieldError<LeaderboardErrors?>(LeaderboardErrors.GeneralError);
					}
				}
				else
				{
					// Reached only when Result is null, where the error value is read directly.
					switch(login.Error.Value)
					{
						case PlayernameErrors.NoInternet:                // No internet connection, show error.
							yield return new YieldError<LeaderboardErrors?>(LeaderboardErrors.NoInternet);
							yield break;
							
						default:
							yield return new YieldError<LeaderboardErrors?>(LeaderboardErrors.GeneralError); // Show error
							break;
					}
				}
			}

		}

		/// <summary>
		/// Password login. On success it stores the token, refresh token, install uuid and scope.
		/// On a no-internet failure the stored refresh data is kept, and on any other failure it is
		/// cleared.
		/// </summary>
		[Obsolete("No longer needed! Leaderboard Controller now uses IPlayernames for all login features.")]
		private IEnumerator CoLogin(string username, string password, string installUuid)
		{ 
			if(!HasAccessToken)
			{
				var scope = "read-write:" + installUuid;
				var request = OAuthRequest.LoginPassword(_loginUrl, username, password, scope);
				yield return request;
				
				if(request.Result != null)
				{
					_accessToken = request.Result.AccessToken;
					RefreshToken = request.Result.RefreshToken;
					InstallUuid = installUuid;
					Scope = request.Result.Scope;
				}
				else
				{
					_accessToken = new AccessToken();
					if(request.Error.NoInternet)
					{
						yield return new YieldError<LeaderboardErrors?>(LeaderboardErrors.NoInternet);
					}
					else
					{
						RefreshToken = string.Empty;
						InstallUuid = string.Empty;
						Scope = string.Empty;
						yield return new YieldError<LeaderboardErrors?>(LeaderboardErrors.GeneralError);
					}
				}
			}
		}

		/// <summary>
		/// Fetches one page of the global board and caches it under the page number. An empty array
		/// caches an empty Leaderboard over any older copy of that page. On an error the cached
		/// page is left as it was.
		/// </summary>
		private IEnumerator CoFetchLeaderboard(string boardName, int page)
		{
			var call = string.Format(GetLeaderboardsCall, _serverUrl, boardName, _quanoTroGameId, page);
			var request = ApiRequest.Get(call, _buildVersion.ToString(), _quanoTroGameId);
			yield return request;
			
			if (request.Result != null)
			{
                JSONValue json = request.Result.Data;
				var records = parseRecords(json);
				
				if(records.Count > 0)
				{
					// The page's first rank is taken from the first record's global Rank.
					var firstrank = records[0].Rank;
					
					var newList = new List<LeaderboardEntry>();
					foreach(var record in records)
					{
						newList.Add(new LeaderboardEntry(record.Sagid, record.Username, record.PrimaryScore, record.SecondaryScore, record.TertiaryScore, record.QuaternaryScore, record.Votes, record.IslandReady));
					}
					GlobalBoardsCache[page.ToString()] = new Leaderboard(_pageSize, firstrank, newList);
				}
				else
				{
					GlobalBoardsCache[page.ToString()] = new Leaderboard();
				}
			}
			else if(request.Error.NoInternet)
			{
				Debug.Log("Failed to update leaderboards. (No internet) Message:" + request.Error.Error);
			}
			else
			{
				Debug.LogError("Get leaderboard (" + request.Error.Status + "): " + request.Error.Error);
			}
		}

		private CustomYieldInstruction FetchLeaderboard(string boardName, int page)
		{
			return CloudRequestRunner.StartCoroutine(CoFetchLeaderboard(boardName, page));
		}
		
		/// <summary>
		/// Same as CoFetchLeaderboard, but it adds the country code to the URL, takes the first
		/// rank from CountryRank, writes to the country cache, and checks Status == 0 to detect a
		/// lost connection.
		/// </summary>
		private IEnumerator CoFetchCountryLeaderboard(string boardName, int page, string countryCode)
		{
			var call = string.Format(GetCountryLeaderboardsCall, _serverUrl, boardName, _quanoTroGameId, countryCode, page);
			var request = ApiRequest.Get(call, _buildVersion.ToString(), _quanoTroGameId);
			yield return request;
			
			if (request.Result != null)
			{
                JSONValue json = request.Result.Data;
				var records = parseRecords(json);
				
				if(records.Count > 0)
				{
					var firstrank = records[0].CountryRank;
					
					var newList = new List<LeaderboardEntry>();
					foreach(var record in records)
					{
						newList.Add(new LeaderboardEntry(record.Sagid, record.Username, record.PrimaryScore, record.SecondaryScore, record.TertiaryScore, record.QuaternaryScore, record.Votes, record.IslandReady));
					}
					CountryBoardsCache[page.ToString()] = new Leaderboard(_pageSize, firstrank, newList);
				}
				else
				{
					CountryBoardsCache[page.ToString()] = new Leaderboard();
				}
			}
			else if(request.Error.Status == 0)
			{
				Debug.Log("Failed to update leaderboards. (No internet) Message:" + request.Error.Error);
			}
			else
			{
				Debug.LogError("Get leaderboard (" + request.Error.Status + "): " + request.Error.Error);
			}
		}

		private CustomYieldInstruction FetchCountryLeaderboard(string boardName, int page, string countryCode)
		{
			return CloudRequestRunner.StartCoroutine(CoFetchCountryLeaderboard(boardName, page, countryCode));
		}

		/// <summary>
		/// Posts the player's record. A login failure is logged and ends the coroutine without
		/// posting.
		/// </summary>
		private IEnumerator CoUpdateLeaderboardScore(IScoreRecord record)
		{
			if(!HasAccessToken)
			{
				var loginRequest = Login();
				yield return loginRequest;
				
				if(loginRequest.Error != null)
				{
					Debug.LogError("Failed to update leaderboards: " + loginRequest.Error);
					yield break;
				}
			}

			
			var call = string.Format(StoreLeaderboardsCall, _serverUrl, _accessToken.Token);
            JSONValue json = new JSONValue(new JSONObject
            {
                { "username", new JSONValue(record.Username) },
                { "sauid", new JSONValue(record.Sauid) },
                { "sagid", new JSONValue(record.Sagid) },
                { "gameUuid", new JSONValue(record.GameUuid) },
                { "countryCode", new JSONValue(record.CountryCode) },
                { "signature", new JSONValue(record.Signature) },
                { "data", new JSONValue(record.Data) },
                { "primaryScore", new JSONValue(record.PrimaryScore) },
                { "secondaryScore", new JSONValue(record.SecondaryScore) },
                { "tertiaryScore", new JSONValue(record.TertiaryScore) },
                { "quaternaryScore", new JSONValue(record.QuaternaryScore) },
                { "isCheater", new JSONValue(record.IsCheater) },
                { "islandReady",new JSONValue(record.IslandReady) }
            });
			
			var request = ApiRequest.Post(call, json, _buildVersion.ToString(), _quanoTroGameId);
			yield return request;
			
			if (request.Result != null)
			{
                JSONValue outJson = request.Result.Data;

				// The server's reply is read as a score record. Its pages and ranks feed
				// GlobalLocalPages, CountyLocalPages, InGlobalTop and InCountryTop.
				var returnValue = ScoreRecord.fromJson(outJson);
                
				Page = returnValue.RankPage;
				CountryPage = returnValue.CountryRankPage;
				
				GlobalRank = returnValue.Rank;
				CountryRank = returnValue.CountryRank;
				
			}
			else if(request.Error != null)
			{
				if(request.Error.Status == 0)
				{
					Debug.Log("Failed to update leaderboard record. Message:" + request.Error.Error);
				}
				else
				{
					Debug.LogError("Post record (" + request.Error.Status + "): " + request.Error.Error);
				}
			}
		}

		/// <summary>
		/// Joins the records of every cached, non-empty page in the set's enumeration order, and
		/// gives the board the smallest FirstRank among them. For example, cached pages 4, 5 and 6
		/// with first ranks 61, 81 and 101 produce first rank 61 and 60 records. If no page is
		/// cached, the list is empty and the first rank stays int.MaxValue.
		/// </summary>
		private Leaderboard CollectAndCreateBoard(int size, Leaderboards fromCache, HashSet<int> pages)
		{
			var list = new List<LeaderboardEntry>();
			var listMinRank = int.MaxValue;
			
			foreach(var page in pages)
			{
				if(fromCache.ContainsKey(page.ToString()) && fromCache[page.ToString()].Records.Count > 0)
				{
					listMinRank = Math.Min(listMinRank, fromCache[page.ToString()].FirstRank);
					foreach(var record in fromCache[page.ToString()].Records)
					{
						list.Add(record);
					}
				}
			}
			// Keeps only the first size records, for example 60 of them for the local boards.
			if(list.Count > size) list = list.GetRange(0, size);
			return new Leaderboard(size, listMinRank, list);
			
		}
		
		/// <summary>
		/// A null secret is treated as empty. The key and message are encoded as ASCII, so any
		/// character outside ASCII is encoded as '?', and the HMAC-SHA256 result is returned as
		/// Base64.
		/// </summary>
		private string CreateToken(string message, string secret) 
		{
            secret = secret ?? string.Empty;
            var encoding = new System.Text.ASCIIEncoding();
            byte[] keyBytes = encoding.GetBytes(secret);
            byte[] messageBytes = encoding.GetBytes(message);
            var cryptographer = new HmacSha256(keyBytes);
            byte[] bytes = cryptographer.ComputeHash(messageBytes);

            return Convert.ToBase64String(bytes);
        }

		/// <summary>
		/// Converts each array element into a ScoreRecord with ScoreRecord.fromJson and keeps the
		/// server's order.
		/// </summary>
		private List<ScoreRecord> parseRecords(JSONValue json)
		{
			if(json.Type != JSONValueType.Array)
			{
				Debug.LogError("Exprected leaderboards json to be an array. But got " + json.Type);
			}

			JSONArray records = json.Array;
			var returnValue = new List<ScoreRecord>();
			foreach(var recordJson in records)
			{
				ScoreRecord record = ScoreRecord.fromJson(recordJson);
				returnValue.Add(record);
			}
			return returnValue;
		}
		
		
		/// <summary>
		/// Each round starts a fetch for every page and does not wait for them, so the fetches
		/// overlap and the wait begins at once. The local pages are worked out again each round, so
		/// a newly posted score moves them.
		/// </summary>
		private IEnumerator periodicUpdate()
		{
			for(;;)
			{
				// Two separate sets are built because UnionWith changes the set it is called on.
				var globalPages = TopPages();
				var countryPages = TopPages();
				globalPages.UnionWith(GlobalLocalPages());
				countryPages.UnionWith(CountyLocalPages());
				
				foreach(var page in globalPages)
				{
					FetchLeaderboard(_boardName, page);
				}

				foreach(var page in countryPages)
				{
					FetchCountryLeaderboard(_boardName, page, _countryCode);
				}
				
				yield return new WaitForSeconds(_refreshCacheEvery);
			}
		}

		/// <summary>
		/// Uses the same page sets as periodicUpdate, but waits for each fetch to finish before
		/// starting the next.
		/// </summary>
		private IEnumerator CoUpdateLeaderboards()
		{
			var globalPages = TopPages();
			var countryPages = TopPages();
			globalPages.UnionWith(GlobalLocalPages());
			countryPages.UnionWith(CountyLocalPages());
				
			foreach(var page in globalPages)
			{
				yield return FetchLeaderboard(_boardName, page);
			}
			
			foreach(var page in countryPages)
			{
				yield return FetchCountryLeaderboard(_boardName, page, _countryCode);
			}
		}

		/// <summary>
		/// Page numbers start at 1: pages 1 to LeaderboardTopPages.
		/// </summary>
		private HashSet<int> TopPages()
		{
			var pages = LeaderboardTopPages;
			var set = new HashSet<int>();
			for(int i = 1; i <= pages; i++)
			{
				set.Add(i);
			}
			return set;
		}

		/// <summary>
		/// Holds the page before the player's country page, that page and the page after it, so
		/// CountryPage 7 gives {6, 7, 8}. The set is empty when no page is known or the player is
		/// already covered by the top pages.
		/// </summary>
		private HashSet<int> CountyLocalPages()
		{
			var set = new HashSet<int>();
			if(CountryPage == -1 || InCountryTop) return set;
			
			set.Add(CountryPage-1);
			set.Add(CountryPage);
			set.Add(CountryPage+1);
			return set;
		}
		
		/// <summary>
		/// Same as CountyLocalPages but uses the global page and rank, so Page 12 gives {11, 12,
		/// 13}.
		/// </summary>
		private HashSet<int> GlobalLocalPages()
		{
			var set = new HashSet<int>();
			if(Page == -1 || InGlobalTop) return set;
			
			set.Add(Page-1);
			set.Add(Page);
			set.Add(Page+1);
			return set;
		}
	}
}
