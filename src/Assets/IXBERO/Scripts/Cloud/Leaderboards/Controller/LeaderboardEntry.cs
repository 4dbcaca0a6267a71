/*
 * One leaderboard row: player name, install id, four scores, a vote count and an island flag. It
 * converts to and from a flat dictionary for storage so cached boards can persist.
 */
using System;
using System.Collections.Generic;
using IXBERO.Cloud;
using IXBERO.Storage;
namespace IXBERO.Cloud
{
	public class LeaderboardEntry : IStorable, ILeaderboardEntry
	{
		
		private const string UsernameKey = "Username";
		private const string PrimaryScoreKey = "PrimaryScore";
		private const string SecondaryScoreKey = "SecondaryScore";
		private const string TertiaryScoreKey = "TertiaryScore";
		private const string QuaternaryScoreKey = "QuaternaryScore";
		private const string SagidKey = "SagId";
		private const string VotesKey = "Votes";
		private const string IslandReadyKey = "IslandReady";

		public LeaderboardEntry(string sagid, string username, int primaryScore, int secondaryScore, int tertiaryScore, int quaternaryScore, int votes, bool islandReady)
		{
			Sagid = sagid;
			Username = username;
			PrimaryScore = primaryScore;
			SecondaryScore = secondaryScore;
			TertiaryScore = tertiaryScore;
			QuaternaryScore = quaternaryScore;
			Votes = votes;
			IslandReady = islandReady;
		}

		public LeaderboardEntry()
		{
		}

        /// <summary>
        /// Read-only aliases that expose Username and Sagid under the names ILeaderboardEntry uses.
        /// </summary>
        public string Playername { get { return Username; } }
        public string InstallUuid { get { return Sagid; } }
		public int Votes { get; set; }
		public bool IslandReady {get; set;}
		public string Username { get; set; }
		public string Sagid { get; set; }
		public int PrimaryScore { get; set; }
		public int SecondaryScore { get; set; }
		public int TertiaryScore { get; set; }
		public int QuaternaryScore { get; set; }

		[Obsolete("Use Leaderboard.GetRank(LeaderboardEntry myEntry)")]
		public int Rank { get; private set; }

		/// <summary>
		/// Rank can be set only here. It is not written by ToStorage, so it is not restored from
		/// storage.
		/// </summary>
		public void SetRank(int rank)
		{
			Rank = rank;
		}
		
		/// <summary>
		/// Only keys that are present are read; missing ones leave the current values unchanged. A
		/// stored value of the wrong type makes the cast throw InvalidCastException.
		/// </summary>
		void IStorable.FromStorage(IDictionary<string, object> dict)
		{
			if(dict.ContainsKey(UsernameKey)) Username = (string) dict[UsernameKey];
			if(dict.ContainsKey(PrimaryScoreKey)) PrimaryScore = (int) dict[PrimaryScoreKey];
			if(dict.ContainsKey(SecondaryScoreKey)) SecondaryScore = (int) dict[SecondaryScoreKey];
			if(dict.ContainsKey(TertiaryScoreKey))  TertiaryScore = (int) dict[TertiaryScoreKey];
			if(dict.ContainsKey(QuaternaryScoreKey))  QuaternaryScore = (int) dict[QuaternaryScoreKey];
			if(dict.ContainsKey(SagidKey))   Sagid = (string) dict[SagidKey];
			if(dict.ContainsKey(VotesKey)) Votes = (int) dict[VotesKey];
			if(dict.ContainsKey(IslandReadyKey)) IslandReady = (bool) dict[IslandReadyKey];
		}

		/// <summary>
		/// Writes all eight stored values under the same keys that FromStorage reads, so a round
		/// trip restores everything except Rank.
		/// </summary>
		IDictionary<string, object> IStorable.ToStorage()
		{
			return new Dictionary<string, object>
			{
				{UsernameKey, Username},
				{PrimaryScoreKey, PrimaryScore},
				{SecondaryScoreKey, SecondaryScore},
				{TertiaryScoreKey, TertiaryScore},
				{QuaternaryScoreKey, QuaternaryScore},
				{SagidKey, Sagid},
				{VotesKey, Votes},
				{IslandReadyKey, IslandReady}
			};
		}
	}
}
