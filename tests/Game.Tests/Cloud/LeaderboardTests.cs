using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using IXBERO.Cloud;
using IXBERO.Storage;
using Xunit;

namespace Game.Tests.Cloud
{
    public class LeaderboardTests
    {
        static ScoreRecord Record(Player player, int level, int citizens)
        {
            ScoreRecord record = new ScoreRecord
            {
                Username = player.Name,
                Sauid = player.Uuid,
                Sagid = player.Install,
                GameUuid = "isocity",
                CountryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName,
                Data = string.Empty,
                PrimaryScore = level,
                SecondaryScore = citizens,
                TertiaryScore = 50,
                QuaternaryScore = 0,
                IslandReady = true
            };
            record.Signature = Player.Services.Leaderboards.SignRecord(record, "board-secret");
            return record;
        }

        [Fact]
        public void Players_submit_signed_scores_and_see_the_boards_in_the_server_s_rank_order_and_vote()
        {
            Player[] players = { Player.Create("Low"), Player.Create("High"), Player.Create("Mid") };
            int[] levels = { 3, 30, 12 };
            for (int i = 0; i < players.Length; i++)
            {
                players[i].Resume();
                GameScene.Await(Player.Services.Leaderboards.UpdateScore(Record(players[i], levels[i], 100 * i)));
            }
            ScoreRecord signed = Record(players[0], 3, 0);
            byte[] expected = new HMACSHA256(Encoding.ASCII.GetBytes("board-secret")).ComputeHash(Encoding.ASCII.GetBytes("30500" + signed.CountryCode + "isocity" + players[0].Install + "2"));
            Assert.Equal(Convert.ToBase64String(expected), signed.Signature);

            ILeaderboardController boards = Player.Services.Leaderboards;
            CloudRequest<LeaderboardErrors?> vote = boards.Vote(players[1].Install, true);
            GameScene.Await(vote);
            Assert.Null(vote.Error);
            GameScene.Await(boards.UpdateLeaderboards());

            foreach (Leaderboard board in new[] { boards.GetGlobalTop(), boards.GetCountryTop() })
            {
                List<LeaderboardEntry> ours = board.Records.Where(e => players.Any(p => p.Install == e.Sagid)).ToList();
                Assert.Equal(new[] { players[1].Name, players[2].Name, players[0].Name }, ours.Select(e => e.Username));
                Assert.True(board.GetRank(ours[0]) < board.GetRank(ours[1]) && board.GetRank(ours[1]) < board.GetRank(ours[2]));
                Assert.Equal(board.Records.IndexOf(ours[0]) + board.FirstRank, board.GetRank(ours[0]));
                Assert.Equal(1, ours[0].Votes);
            }
            Assert.True(boards.InGlobalTop);
            Assert.Equal(boards.GetGlobalTop().GetRank(boards.GetGlobalTop().Records.First(e => e.Sagid == players[2].Install)), boards.GlobalRank);
        }

        static HttpContent Json(object body)
        {
            return new StringContent(System.Text.Json.JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
        }

        /// <summary>Players on devices of their own, each sending the stand-in server a record of the level, as their games do.</summary>
        static void OthersAtLevel(int level, int count)
        {
            using (HttpClient http = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("WWW_REDIRECT")) })
            {
                Func<string, HttpContent, JsonNode> send = (path, body) => JsonNode.Parse(http.PostAsync(path, body).Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
                Func<string, string, string> login = (user, password) => (string)send("/login/accounts", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "password" }, { "username", user }, { "password", password }
                }))["access_token"];
                for (int i = 0; i < count; i++)
                {
                    JsonNode install = send("/installs", Json(new { gameId = "isocity" }));
                    string name = Player.NewName("Top");
                    send("/accounts?access_token=" + login((string)install["sagId"], (string)install["secret"]), Json(new { username = name, password = Player.Password }));
                    send("/leaderboards/records?access_token=" + login(name, Player.Password), Json(new { gameUuid = "isocity", sagid = (string)install["sagId"], username = name, countryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName, primaryScore = level, secondaryScore = 0, tertiaryScore = 0, quaternaryScore = 0 }));
                }
            }
        }

        [Fact]
        public void A_player_on_the_last_page_behind_the_top_sees_the_server_s_ranks_on_the_local_board()
        {
            Player last = Player.Create("Last");
            OthersAtLevel(1, 100);
            ILeaderboardController boards = Player.Services.Leaderboards;
            GameScene.Await(boards.UpdateScore(Record(last, 0, 0)));
            GameScene.Await(boards.UpdateLeaderboards());

            Leaderboard local = boards.GetGlobalLocal();
            Assert.True(boards.GlobalRank > 100);
            Assert.Equal(boards.GlobalRank, local.GetRank(local.Records.Single(e => e.Sagid == last.Install)));

            GameScene.Restart();
            boards = Player.Services.Leaderboards;
            Leaderboard country = boards.GetCountryLocal();
            Assert.Equal(boards.CountryRank, country.GetRank(country.Records.Single(e => e.Sagid == last.Install)));
        }

        static Comparison<LeaderboardEntry> ByLevel = (a, b) => b.PrimaryScore.CompareTo(a.PrimaryScore);

        [Fact]
        public void A_board_keeps_its_best_rows_shrinks_around_a_player_and_survives_storage()
        {
            GameScene.Start();
            Leaderboard board = new Leaderboard(4, 11);
            for (int i = 1; i <= 5; i++)
            {
                board.UpdateRecord("sag" + i, "Mayor" + i, i * 10, 0, 0, 0, ByLevel);
            }
            board.UpdateRecord("sag1", "Mayor1", 45, 0, 0, 0, ByLevel);

            Assert.Equal(new[] { "sag5", "sag1", "sag4", "sag3" }, board.Records.Select(e => e.Sagid));
            Assert.Equal(12, board.GetRank(board.Records[1]));

            board.ShrinkBoardAround("sag4", 1, ByLevel);
            Assert.Equal(new[] { "sag1", "sag4", "sag3" }, board.Records.Select(e => e.Sagid));
            Assert.Equal(12, board.FirstRank);

            Storage.Get(StorageLifecycle.Game).Root["board"] = board;
            GameScene.Restart();
            Leaderboard loaded = (Leaderboard)Storage.Get(StorageLifecycle.Game).Root["board"];
            Assert.Equal(new[] { "sag1", "sag4", "sag3" }, loaded.Records.Select(e => e.Sagid));
            Assert.Equal((12, 45), (loaded.FirstRank, loaded.Records[0].PrimaryScore));
            Assert.Equal(13, loaded.GetRank(loaded.Records[1]));
        }
    }
}
