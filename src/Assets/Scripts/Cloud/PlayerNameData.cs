/*
 * Holds the account fields returned by the player-name server and builds them from a parsed JSON
 * value, mapping sauId to AccountUuid and username to Playername.
 */
using IXBERO.Cloud.Boomlagoon.JSON;

namespace IXBERO.Cloud
{
	public class PlayerNameData
	{
		public PlayerNameData()
		{

		}

		public string Email
		{
			get;
			set;
		}

		public string Playername
		{
			get;
			set;
		}

		public string AccountUuid
		{
			get;
			set;
		}

		public bool AweberSubscription
		{
			get;
			set;
		}

		public string Role
		{
			get;
			set;
		}

		/// <summary>
		/// Non-object input yields null, which callers check for; missing fields fall back to empty
		/// strings, false, or the role "player".
		/// </summary>
		public static PlayerNameData fromJson(JSONValue json)
		{
			if (json.Type == JSONValueType.Object)
			{
				JSONObject data = json.Obj;
				return new PlayerNameData()
				{
					AccountUuid = JSONParse.StringField(data, "sauId", string.Empty),
					Playername = JSONParse.StringField(data, "username", string.Empty),
					Email = JSONParse.StringField(data, "email", string.Empty),
					AweberSubscription = JSONParse.BoolField(data, "aweberSubscription", false),
					Role = JSONParse.StringField(data, "role", "player")
				};
			}
			else
			{
				return null;
			}
		}
	}
}
