/*
 * Holds one game's name and free-form data dictionary, and converts them to and from a storage
 * dictionary under the keys "gameName" and "gameData".
 */
using System.Collections.Generic;

using IXBERO.Storage;

namespace IXBERO.Cloud
{
	public class GameInfo : IGameInfo, IStorable
	{ 
		public GameInfo (string name, IDictionary<string, object> data)
		{
			this.Name = name;
			this.Data = data;
		}

		public GameInfo () {}

		public IDictionary<string, object> Data
		{
			get;
			private set;
		}

		public string Name
		{
			get;
			private set;
		}

		public void FromStorage (IDictionary<string, object> dict)
		{
			this.Name = (string)dict["gameName"];
			this.Data = (IDictionary<string, object>)dict["gameData"];
		}

		public IDictionary<string, object> ToStorage ()
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();

			dict.Add("gameName", this.Name);
			dict.Add("gameData", this.Data);

			return dict;
		}
	}
}
