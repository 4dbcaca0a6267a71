using System;
using System.Collections.Generic;
using IXBERO.Cloud;
using IXBERO.Storage;
using Xunit;

namespace Game.Tests.Cloud
{
    public class TokenAndGameInfoTests
    {
        [Fact]
        public void AccessToken_counts_as_expired_within_30_seconds_of_its_expiry_or_without_a_token()
        {
            Assert.True(new AccessToken("abc", "messages", DateTime.UtcNow.AddSeconds(20)).HasExpired);
            Assert.False(new AccessToken("abc", "messages", DateTime.UtcNow.AddSeconds(60)).HasExpired);
            Assert.True(new AccessToken(string.Empty, "messages", DateTime.UtcNow.AddHours(1)).HasExpired);
            Assert.True(new AccessToken().HasExpired);
        }

        [Fact]
        public void AccessToken_survives_a_storage_round_trip_and_is_expired_once_invalidated()
        {
            DateTime expires = DateTime.UtcNow.AddHours(1);
            IStorable stored = new AccessToken("abc", "leaderboards", expires);
            IStorable restored = new AccessToken();
            restored.FromStorage(stored.ToStorage());

            AccessToken token = (AccessToken)restored;
            Assert.Equal(("abc", "leaderboards", expires), (token.Token, token.Scope, token.Expires));
            Assert.False(token.HasExpired);

            token.Invalidate();
            Assert.True(token.HasExpired);
            Assert.Equal(string.Empty, token.Scope);
        }

        [Fact]
        public void GameInfo_survives_a_storage_round_trip()
        {
            Dictionary<string, object> data = new Dictionary<string, object> { { "level", 12L }, { "island", "Coral" } };
            GameInfo restored = new GameInfo();
            restored.FromStorage(new GameInfo("Isocity", data).ToStorage());

            Assert.Equal("Isocity", restored.Name);
            Assert.Equal(12L, restored.Data["level"]);
            Assert.Equal("Coral", restored.Data["island"]);
        }
    }
}
