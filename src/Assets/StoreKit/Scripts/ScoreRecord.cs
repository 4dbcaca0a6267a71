/*
 * Holds one player's scores, ranks, votes and related fields. fromJson builds it from a parsed
 * JSON object, giving a fallback value to every field it reads. IStorable saves and restores only
 * the username, the four scores and Sagid; the ranks, votes, signature and cheater flag live only
 * in the parsed object. Sauid and Data are never set by either path shown, only through their
 * public setters.
 */
using System;
using System.Collections.Generic;
using IXBERO.Cloud.Boomlagoon.JSON;
using IXBERO.Storage;

namespace IXBERO.Cloud
{
    public class ScoreRecord : IStorable, IScoreRecord
    {
        /// <summary>
        /// Backing field for IsCheater. It is filled by fromJson from "isCheater" and is not part
        /// of ToStorage, so a restored record keeps false.
        /// </summary>
        private bool _isCheater;
        /// <summary>
        /// Storage keys differ from the JSON field names read in fromJson (for example "Username"
        /// versus "username"), so a stored dictionary cannot be fed to fromJson.
        /// </summary>
        private const string UsernameKey = "Username";
        private const string PrimaryScoreKey = "PrimaryScore";
        private const string SecondaryScoreKey = "SecondaryScore";
        private const string TertiaryScoreKey = "TertiaryScore";
        private const string QuaternaryScoreKey = "QuaternaryScore";
        private const string SagidKey = "SagId";

        public ScoreRecord()
        {
        }

        public string Username { get; set; }
        public string Sauid { get; set; }
        public string Sagid { get; set; }
        public bool IsCheater { get { return _isCheater; } set { _isCheater = value; } }
        public string GameUuid { get; set; }
        public string CountryCode { get; set; }
        public string Signature { get; set; }
        public string Data { get; set; }
        public int PrimaryScore { get; set; }
        public int SecondaryScore { get; set; }
        public int TertiaryScore { get; set; }
        public int QuaternaryScore { get; set; }
        public int RankPage { get; set; }
        public int CountryRankPage { get; set; }
        public int Rank { get; set; }
        public int CountryRank { get; set; }
        public int Votes { get; set; }
        public bool IslandReady { get; set; }

        /// <summary>
        /// Returns null unless the value is a JSON object. The last argument to each JSONParse
        /// helper is the fallback: -1 for scores and ranks, an empty string for ids,
        /// "UnknownPlayer" for the name.
        /// </summary>
        public static ScoreRecord fromJson(JSONValue json)
        {
            if (json.Type == JSONValueType.Object)
            {
                JSONObject obj = json.Obj;
                ScoreRecord newRecord = new ScoreRecord();
                newRecord.Sagid = JSONParse.StringField(obj, "sagid", String.Empty);
                newRecord.Rank = JSONParse.IntField(obj, "gameRank", -1);
                newRecord.CountryRank = JSONParse.IntField(obj, "countryRank", -1);
                newRecord.CountryCode = JSONParse.StringField(obj, "countryCode", String.Empty);
                newRecord.Username = JSONParse.StringField(obj, "username", "UnknownPlayer");
                newRecord.PrimaryScore = JSONParse.IntField(obj, "primaryScore", -1);
                newRecord.SecondaryScore = JSONParse.IntField(obj, "secondaryScore", -1);
                newRecord.TertiaryScore = JSONParse.IntField(obj, "tertiaryScore", -1);
                newRecord.QuaternaryScore = JSONParse.IntField(obj, "quaternaryScore", -1);
                newRecord.Votes = JSONParse.IntField(obj, "votes", 0);
                // Votes must be parsed first because it sets this default: with votes 3 and no
                // "islandReady" field the default is true, and with votes missing Votes is 0 and
                // the default is false.
                newRecord.IslandReady = JSONParse.BoolField(obj, "islandReady", (newRecord.Votes > 0)); // The default for this is if anyone has voted on you.
                newRecord.GameUuid = JSONParse.StringField(obj, "gameUuid", String.Empty);
                newRecord.Signature = JSONParse.StringField(obj, "signature", String.Empty);
                // The page fallbacks are int.MaxValue - 10, which is 2147483637, not -1 like the
                // rank fallbacks.
                newRecord.RankPage = JSONParse.IntField(obj, "gameRankPage", int.MaxValue - 10);
                newRecord.CountryRankPage = JSONParse.IntField(obj, "countryRankPage", int.MaxValue - 10);
                newRecord.IsCheater = JSONParse.BoolField(obj, "isCheater", false);
                return newRecord;
            }
            return null;
        }

        #region Storable

        /// <summary>
        /// A missing key leaves that property unchanged. The (int) casts need values boxed as int;
        /// a boxed long or double under a score key makes the unboxing throw InvalidCastException.
        /// </summary>
        void IStorable.FromStorage(System.Collections.Generic.IDictionary<string, object> dict)
        {
            if (dict.ContainsKey(UsernameKey))
            {
                Username = (string)dict[UsernameKey];
            }
            if (dict.ContainsKey(PrimaryScoreKey))
            {
                PrimaryScore = (int)dict[PrimaryScoreKey];
            }
            if (dict.ContainsKey(SecondaryScoreKey))
            {
                SecondaryScore = (int)dict[SecondaryScoreKey];
            }
            if (dict.ContainsKey(TertiaryScoreKey))
            {
                TertiaryScore = (int)dict[TertiaryScoreKey];
            }
            if (dict.ContainsKey(QuaternaryScoreKey))
            {
                QuaternaryScore = (int)dict[QuaternaryScoreKey];
            }
            if (dict.ContainsKey(SagidKey))
            {
                Sagid = (string)dict[SagidKey];
            }
        }

        /// <summary>
        /// Writes exactly the six fields FromStorage reads, so a round trip keeps these and drops
        /// everything else.
        /// </summary>
        IDictionary<string, object> IStorable.ToStorage()
        {
            return new Dictionary<string, object>()
        {
            { UsernameKey, Username },
            { PrimaryScoreKey, PrimaryScore },
            { SecondaryScoreKey, SecondaryScore },
            { TertiaryScoreKey, TertiaryScore },
            { QuaternaryScoreKey, QuaternaryScore },
            { SagidKey, Sagid }
        };
        }
        #endregion
    }
}
