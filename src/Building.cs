using System;
using System.Collections.Generic;
using UnityEngine;


namespace LanvoRix
{
	/// <summary>
	/// A building: a GridTile that is constructed over a time on the wall clock, used, and demolished.
	/// Its state is serialized with the island.
	/// </summary>
	public class Building : MonoBehaviour
	{
		public float constructionDuration = 60f;

		protected DateTime constructionEndUtc;

		public BuildingState State { get; protected set; }

		public GridTile Tile
		{
			get { return GetComponent<GridTile>(); }
		}

		public double ConstructionTimeLeft
		{
			get { return State == BuildingState.Constructing ? Math.Max(0.0, (constructionEndUtc - DateTime.UtcNow).TotalSeconds) : 0.0; }
		}

		public void StartConstruction()
		{
			State = BuildingState.Constructing;
			constructionEndUtc = DateTime.UtcNow.AddSeconds(constructionDuration);
		}

		/// <summary>
		/// Moves a running construction the given number of seconds forward.
		/// </summary>
		public virtual void SpeedUp(double seconds)
		{
			if (State == BuildingState.Constructing)
			{
				constructionEndUtc = constructionEndUtc.AddSeconds(-seconds);
			}
		}

		/// <summary>
		/// Starts demolishing: the building leaves its cells and is destroyed.
		/// </summary>
		public void Demolish()
		{
			State = BuildingState.Demolishing;
			OnDemolishStarted();
			Tile.status = GridTile.Status.Destroyed;
			Destroy(gameObject);
		}

		protected virtual void Update()
		{
			if (State == BuildingState.Constructing && DateTime.UtcNow >= constructionEndUtc)
			{
				State = BuildingState.Normal;
				OnConstructionCompleted();
			}
		}

		public Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			OnSerialize(values);
			return values;
		}

		public void Deserialize(Dictionary<string, object> values)
		{
			OnDeserialize(values);
		}

		protected virtual void OnConstructionCompleted()
		{
		}

		protected virtual void OnDemolishStarted()
		{
		}

		protected virtual void OnSerialize(Dictionary<string, object> values)
		{
			values["state"] = State.ToString();
			values["constructionEnd"] = constructionEndUtc;
		}

		protected virtual void OnDeserialize(Dictionary<string, object> values)
		{
			State = (BuildingState)Enum.Parse(typeof(BuildingState), (string)values["state"]);
			constructionEndUtc = (DateTime)values["constructionEnd"];
		}
	}
}
