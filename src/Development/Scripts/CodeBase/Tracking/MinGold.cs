using System.Collections.Generic;

namespace LanvoRix.Tracking
{
	/// <summary>
	/// Gold spent on something ("Expansion", "Timewarp"), with an id of what it bought.
	/// </summary>
	public class MinGold : IGameEvent
	{
		public MinGold(string what, int gold, string id)
		{
			What = what;
			Gold = gold;
			Id = id;
		}

		public string What { get; protected set; }
		public int Gold { get; protected set; }
		public string Id { get; protected set; }

		public ITrackingEvent Convert(ITrackingEvent type)
		{
			return type is GoogleEvent ? new GoogleEvent("MinGold", What, Id, Gold) : null;
		}

		public List<ITrackingEvent> ConvertToMany(ITrackingEvent type)
		{
			return null;
		}
	}
}
