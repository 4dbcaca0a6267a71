// Part of the stand-in for the game's server: leaderboards. One record per (gameUuid, sagid), ranked by the four
// scores (highest first; on a tie, who reached the score first); pages of 20; votes on a player's island.
// The board name in the GET paths selects nothing: every board of a game shows the same ranking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    class Record
    {
        public string Sagid, Sauid, Username, GameUuid, CountryCode, Signature, Data;
        public long[] Scores = new long[4];
        public bool IsCheater, IslandReady;
        public long Votes, Seq;
        public int GameRank, CountryRank;
    }

    class Leaderboards
    {
        const int PageSize = 20;
        const int VotesPerDay = 5; // each voting install has 5 votes per UTC day
        static readonly string[] ScoreKeys = { "primaryScore", "secondaryScore", "tertiaryScore", "quaternaryScore" };
        readonly Accounts accounts;
        readonly Dictionary<string, Record> records = new Dictionary<string, Record>();
        readonly Dictionary<string, int> votesUsed = new Dictionary<string, int>();
        long seq;

        public Leaderboards(Accounts accounts)
        {
            this.accounts = accounts;
        }

        public JsonNode Handle(Request r)
        {
            string[] s = r.Segments;
            if (r.Is("POST", "leaderboards", "records"))
            {
                return Post(accounts.Auth(r, true), r.Json());
            }
            if (r.Is("POST", "leaderboards", "vote", null))
            {
                Token t = accounts.Auth(r, true);
                accounts.Check(t, t.AccountUuid, s[2]);
                return Vote(s[2], Request.Str(r.Json(), "installUuid"), r.Query("voteUp"));
            }
            if (r.Is("GET", "leaderboards", null, null, null))
            {
                return Page(s[2], null, s[3]);
            }
            if (r.Is("GET", "leaderboards", null, null, null, null))
            {
                return Page(s[2], s[3], s[4]);
            }
            return null;
        }

        JsonNode Post(Token t, JsonObject body)
        {
            string game = Request.Str(body, "gameUuid");
            string sagid = Request.Str(body, "sagid");
            if (string.IsNullOrEmpty(game) || string.IsNullOrEmpty(sagid))
            {
                throw new ApiException(400, 400, "a record needs gameUuid and sagid");
            }
            accounts.Check(t, t.AccountUuid, sagid);
            long[] scores = ScoreKeys.Select(key => Request.Num(body, key)).ToArray();
            if (!records.TryGetValue(game + "\n" + sagid, out Record rec))
            {
                rec = new Record { GameUuid = game, Sagid = sagid };
                records[game + "\n" + sagid] = rec;
            }
            if (rec.Seq == 0 || !scores.SequenceEqual(rec.Scores))
            {
                rec.Seq = ++seq;
                rec.Scores = scores;
            }
            rec.Sauid = Request.Str(body, "sauid");
            rec.Username = Request.Str(body, "username");
            rec.CountryCode = Request.Str(body, "countryCode") ?? "";
            rec.Signature = Request.Str(body, "signature");
            rec.Data = Request.Str(body, "data");
            rec.IsCheater = Request.Bool(body, "isCheater");
            rec.IslandReady = Request.Bool(body, "islandReady");
            Rank(game);
            return new JsonObject
            {
                ["gameRank"] = rec.GameRank,
                ["countryRank"] = rec.CountryRank,
                ["gameRankPage"] = PageOf(rec.GameRank),
                ["countryRankPage"] = PageOf(rec.CountryRank)
            };
        }

        // Sorts a game's records and sets their game and country ranks (from 1).
        List<Record> Rank(string game)
        {
            List<Record> list = records.Values.Where(x => x.GameUuid == game).ToList();
            list.Sort((a, b) =>
            {
                for (int i = 0; i < 4; i++)
                {
                    if (a.Scores[i] != b.Scores[i])
                    {
                        return b.Scores[i].CompareTo(a.Scores[i]);
                    }
                }
                return a.Seq.CompareTo(b.Seq);
            });
            Dictionary<string, int> perCountry = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < list.Count; i++)
            {
                perCountry.TryGetValue(list[i].CountryCode, out int n);
                perCountry[list[i].CountryCode] = n + 1;
                list[i].GameRank = i + 1;
                list[i].CountryRank = n + 1;
            }
            return list;
        }

        static int PageOf(int rank)
        {
            return (rank - 1) / PageSize + 1;
        }

        JsonNode Page(string game, string country, string pageText)
        {
            if (!int.TryParse(pageText, out int page))
            {
                throw new ApiException(400, 400, "the page must be a number");
            }
            IEnumerable<Record> rows = Rank(game).Where(x => country == null || string.Equals(x.CountryCode, country, StringComparison.OrdinalIgnoreCase));
            JsonArray reply = new JsonArray();
            foreach (Record x in page < 1 ? Enumerable.Empty<Record>() : rows.Skip((page - 1) * PageSize).Take(PageSize))
            {
                JsonObject row = new JsonObject { ["sagid"] = x.Sagid, ["username"] = x.Username };
                for (int i = 0; i < 4; i++)
                {
                    row[ScoreKeys[i]] = x.Scores[i];
                }
                row["votes"] = x.Votes;
                row["islandReady"] = x.IslandReady;
                row["gameRank"] = x.GameRank;
                row["countryRank"] = x.CountryRank;
                row["countryCode"] = x.CountryCode;
                row["gameUuid"] = x.GameUuid;
                row["signature"] = x.Signature;
                row["gameRankPage"] = PageOf(x.GameRank);
                row["countryRankPage"] = PageOf(x.CountryRank);
                row["isCheater"] = x.IsCheater;
                reply.Add(row);
            }
            return reply;
        }

        JsonNode Vote(string voter, string target, string voteUp)
        {
            if (voteUp != "true" && voteUp != "false")
            {
                throw new ApiException(400, 400, "voteUp must be true or false");
            }
            List<Record> targets = records.Values.Where(x => x.Sagid == target).ToList();
            if (targets.Count == 0)
            {
                throw new ApiException(404, 404, "no leaderboard record for that install");
            }
            if (target == voter)
            {
                throw new ApiException(400, 400, "an install cannot vote for itself");
            }
            string key = voter + "\n" + DateTime.UtcNow.ToString("yyyy-MM-dd");
            votesUsed.TryGetValue(key, out int used);
            if (used >= VotesPerDay)
            {
                throw new ApiException(429, 429, "no votes left today");
            }
            votesUsed[key] = used + 1;
            foreach (Record x in targets)
            {
                x.Votes += voteUp == "true" ? 1 : -1;
            }
            return new JsonObject { ["votesLeft"] = VotesPerDay - used - 1, ["votesResetAt"] = DateTime.UtcNow.Date.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ssZ") };
        }
    }
}
