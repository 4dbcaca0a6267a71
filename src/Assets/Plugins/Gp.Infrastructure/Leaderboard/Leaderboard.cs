using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Cloud.Extensions;
using IXBERO.Storage;
using UnityEngine;
using UnityEngine.Assertions;

namespace IXBERO.Cloud {

	public class Leaderboard : IStorable{

		#region Storage keys
		
		private const string RecordsKey = "entries";
		private const string FirstRankKey = "firstRank";
		private const string SizeKey = "size";
		
		#endregion

		/// <summary>
		/// These defaults remain after FromStorage when the stored dictionary lacks a key.
		/// </summary>
		private Entries _records = new Entries();

		private int _firstRank = 1;
        private int _size = 20;

		public Leaderboard() {
			// default constructor
		}

        /// <summary>
        /// Constructs an empty leaderboard
        /// </summary>
        /// <param name="size">Size of the leaderboard</param>
        /// <param name="startsAt">The rank of the first record in the leaderboard</param>
        public Leaderboard(int size, int startsAt) 
            : this(size, startsAt, new List<LeaderboardEntry>()) {

		}

        /// <summary>
        /// Constructs a filled leaderboard
        /// </summary>
        /// <param name="size">Size of the leaderboard</param>
        /// <param name="startsAt">The rank of the first record in the leaderboard</param>
        /// <param name="records">List of all the records starting with the record at startsAt</param>
		public Leaderboard(int size, int startsAt, List<LeaderboardEntry> records) {
			_size = size;
			_firstRank = startsAt;
			_records = new Entries();
			_records.AddRange(records);

			// A null comparison keeps the given order and only numbers ranks from startsAt.
			sortLeaderboard(null);
		}
		
		/// <summary>
		/// Returns the live list, so outside edits skip re-ranking.
		/// </summary>
		public List<LeaderboardEntry> Records {
			get {
				return _records;
			}
		}

		/// <summary>
		/// Number of records in the leadeboard
		/// </summary>
		public int Count {
			get {
				return _records.Count;
			}
		}

		/// <summary>
		/// The rank of the first entry in the leaderboard
		/// </summary>
		public int FirstRank {
			get {
				return _firstRank;
			}
		}

		/// <summary>
		/// Recalculates the ordering of the leaderboard records, according to the new comparison delegate
		/// </summary>
		/// <returns>The board with the change.</returns>
		/// <param name="sort">The new comparison delegate.</param>
		public Leaderboard ReOrder (Comparison<LeaderboardEntry> sort) {
			sortLeaderboard(sort);
			return this;
		}

		/// <summary>
		/// Return the rank of the specified entry, or -1 when it is not on the board
		/// </summary>
		/// <param name="entry">Entry.</param>
		public int GetRank(LeaderboardEntry entry) {
			// Rank is index plus FirstRank. For example, index 2 with FirstRank 11 gives rank 13.
			int index = _records.FindIndex(u=>u.Sagid.Equals(entry.Sagid));
			return index < 0 ? -1 : index + FirstRank;
		}

		/// <summary>
		/// Updates the specified entry with a new score and ranking
		/// </summary>
		/// <param name="sagid">Sagid.</param>
		/// <param name="username">Username.</param>
		/// <param name="primaryScore">Primary score.</param>
		/// <param name="secondaryScore">Secondary score.</param>
		/// <param name="tertiaryScore">Tertiary score.</param>
		/// <param name="quaternaryScore">Quaternary score.</param>
		/// <param name="sort">The new comparison delegate.</param>
		public void UpdateRecord (string sagid, string username, int primaryScore, int secondaryScore, int tertiaryScore, int quaternaryScore, Comparison<LeaderboardEntry> sort) {
			LeaderboardEntry entry;
			// An existing entry is changed in place, so references held elsewhere see the new
			// scores.
			if (_records.Exists(u=>u.Sagid.Equals(sagid))) {
				entry = _records.Find(u=>u.Sagid.Equals(sagid));
				entry.Username = username;
				entry.PrimaryScore = primaryScore;
				entry.SecondaryScore = secondaryScore;
				entry.TertiaryScore = tertiaryScore;
				entry.QuaternaryScore = quaternaryScore;
			} else {
				// Starts with rank 0; sortLeaderboard below assigns the real rank.
				entry = new LeaderboardEntry (sagid, username, primaryScore, secondaryScore, tertiaryScore, quaternaryScore, 0, false);
				_records.Add(entry);
			}
			
			sortLeaderboard(sort);
			// Drops at most one entry per call, the last after sorting. With a null sort that is a
			// newly added entry.
			if (_size < _records.Count) {
				_records.RemoveAt(_records.Count - 1);
			}
		} 

		/// <summary>
		/// Shrinks the board around the specified record. Keeps the record in the middle of the board, and cuts the first and 
		/// last records. This operation re-computes _firstRank
		/// </summary>
		/// <param name="sagid">Sagid.</param>
		/// <param name="paddingSize">Padding size.</param>
		/// <param name="sort">The new comparison delegate.</param>
		public void ShrinkBoardAround (string sagid, int paddingSize, Comparison<LeaderboardEntry> sort) {
			sortLeaderboard (sort);

			int index = _records.FindIndex(u=>u.Sagid.Equals(sagid));

			if (index != -1) {
				// Clamped to the list bounds. For example, index 5, padding 2 and 20 records keep
				// indices 3 to 7. FirstRank 1 then becomes 4.
				int startIndex = Math.Min (_records.Count, Math.Max (0, index - paddingSize));
				int finalIndex = Math.Min (_records.Count, index + paddingSize + 1);
				
				List<LeaderboardEntry> slice = _records.GetRange(startIndex, finalIndex - startIndex);
				
				_records = new Entries();

				_records.AddRange(slice);
				// Entries keep their old ranks, which still equal the new FirstRank plus their
				// index. An unknown sagid leaves the board sorted but uncut.
				_firstRank = _firstRank + startIndex;
			}
		}

		private void sortLeaderboard (Comparison<LeaderboardEntry> sort) {
			if (sort != null) {
				_records.Sort(sort);
			}

			// Ranks are always renumbered consecutively from _firstRank, whatever the order.
			int startNumber = _firstRank;
			foreach (var entry in _records) {
				entry.SetRank(startNumber++);
			}
		}

		void IXBERO.Storage.IStorable.FromStorage(System.Collections.Generic.IDictionary<string, object> dict) {
			if (dict.ContainsKey(RecordsKey)) {
				// The stored object must be an Entries instance. Ranks are not renumbered on load.
				_records = (Entries)dict[RecordsKey];
			} else {
				_records = new Entries();
			}
			
			if (dict.ContainsKey(FirstRankKey)) {
				_firstRank = (int)dict[FirstRankKey];
			}

			if (dict.ContainsKey(SizeKey)) {
				_size = (int)dict[SizeKey];
			}
		}

		System.Collections.Generic.IDictionary<string, object> IXBERO.Storage.IStorable.ToStorage() {
			return new Dictionary<string, object>() {
				{RecordsKey, _records},
				{FirstRankKey, _firstRank},
				{SizeKey, _size}
			};
		}

		
		#region Storage Entries class

	/// <summary>
	/// A concrete list type, so records read from storage can be cast back.
	/// </summary>
	class Entries : StorableList <LeaderboardEntry> {

			public Entries() {}
		}
		#endregion
	}
}
