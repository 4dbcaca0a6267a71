using System.Collections.Generic;
using System.Linq;
using IXBERO.Storage;

namespace IXBERO.Cloud
{
	/// <summary>
	/// A friend as the friends service lists it: the account, its player name and the game info it published per game.
	/// </summary>
	public class Friend : IFriend, IStorable
	{
		private const string AccountUuidKey = "accountUuid";
		private const string PlayerNameKey = "playerName";
		private const string DataKey = "data";

		private IDictionary<string, GameInfo> _data;

		public Friend(string accountUuid, string playerName, IDictionary<string, GameInfo> data)
		{
			AccountUuid = accountUuid;
			FriendName = playerName;
			_data = data;
		}

		private Friend()
		{
		}

		public string AccountUuid { get; private set; }

		public string FriendName { get; private set; }

		public IList<string> GameUuids
		{
			get { return _data.Keys.ToList(); }
		}

		public IGameInfo GameData(string gameUuid)
		{
			GameInfo info;
			return _data.TryGetValue(gameUuid, out info) ? info : null;
		}

		public void FromStorage(IDictionary<string, object> dict)
		{
			AccountUuid = (string)dict[AccountUuidKey];
			FriendName = (string)dict[PlayerNameKey];
			_data = ((IDictionary<string, object>)dict[DataKey]).ToDictionary(pair => pair.Key, pair => (GameInfo)pair.Value);
		}

		public IDictionary<string, object> ToStorage()
		{
			return new Dictionary<string, object>()
			{
				{ AccountUuidKey, AccountUuid },
				{ PlayerNameKey, FriendName },
				{ DataKey, _data.ToDictionary(pair => pair.Key, pair => (object)pair.Value) }
			};
		}
	}
}
