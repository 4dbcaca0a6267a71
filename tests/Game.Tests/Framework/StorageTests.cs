using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using IXBERO.Cloud;
using IXBERO.Storage;
using IXBERO.Storage.Web;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class StorageTests
    {
        [Fact]
        public void Saved_values_come_back_after_a_restart_with_their_own_types()
        {
            GameScene.Start();
            DateTime when = new DateTime(2026, 12, 24, 18, 0, 0, DateTimeKind.Utc);
            StorableList<AccessToken> tokens = new StorableList<AccessToken> { new AccessToken("t1", "friends", when) };
            StorableDictionary<GameInfo> games = new StorableDictionary<GameInfo> { { "isocity", new GameInfo("Isocity", new Dictionary<string, object> { { "level", 7 } }) } };
            Dictionary<string, object> saved = Storage.Get(StorageLifecycle.Game).GetDictionary("test");
            saved["int"] = 5;
            saved["long"] = 5L;
            saved["double"] = 2.5;
            saved["bool"] = true;
            saved["string"] = "island";
            saved["date"] = when;
            saved["list"] = new List<object> { 1, "two" };
            saved["tokens"] = tokens;
            saved["games"] = games;
            Storage.Get(StorageLifecycle.Session).Root["session"] = 1;

            GameScene.Restart();
            Dictionary<string, object> loaded = Storage.Get(StorageLifecycle.Game).GetDictionary("test");

            Assert.Equal(5, Assert.IsType<int>(loaded["int"]));
            Assert.Equal(5L, Assert.IsType<long>(loaded["long"]));
            Assert.Equal(2.5, Assert.IsType<double>(loaded["double"]));
            Assert.True(Assert.IsType<bool>(loaded["bool"]));
            Assert.Equal("island", loaded["string"]);
            Assert.Equal(when, Assert.IsType<DateTime>(loaded["date"]));
            Assert.Equal(new List<object> { 1, "two" }, loaded["list"]);
            AccessToken token = Assert.Single(Assert.IsType<StorableList<AccessToken>>(loaded["tokens"]));
            Assert.Equal(("t1", when), (token.Token, token.Expires));
            GameInfo game = Assert.IsType<StorableDictionary<GameInfo>>(loaded["games"])["isocity"];
            Assert.Equal(7, game.Data["level"]);
            Assert.False(Storage.Get(StorageLifecycle.Session).Root.ContainsKey("session"));
        }

        [Fact]
        public void SaveLifecycle_lets_owners_copy_their_values_in_first()
        {
            GameScene.Start();
            Storage storage = Storage.Get(StorageLifecycle.Purchases);
            storage.OnSync += () => storage.Root["synced"] = "copied in";

            Storage.SaveLifecycle(StorageLifecycle.Purchases, false);
            GameScene.Restart();

            Assert.Equal("copied in", Storage.Get(StorageLifecycle.Purchases).Root["synced"]);
        }

        static WWW Download(string url)
        {
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                Thread.Sleep(1);
            }
            return www;
        }

        [Fact]
        public void WWWCache_gives_a_download_back_after_a_restart_until_it_expires()
        {
            GameScene.Start();
            string lasting = Path.GetTempFileName(), brief = Path.GetTempFileName();
            File.WriteAllText(lasting, "settings");
            File.WriteAllText(brief, "icon");
            string lastingUrl = new Uri(lasting).AbsoluteUri, briefUrl = new Uri(brief).AbsoluteUri;
            WWWCache cache = WWWCache.Get("XSelling");
            cache.StoreInCache(Download(lastingUrl), TimeSpan.FromHours(1));
            cache.StoreInCache(Download(briefUrl), TimeSpan.FromMilliseconds(50));
            cache.StoreIndex();
            File.Delete(lasting);

            GameScene.Restart();
            cache = WWWCache.Get("XSelling");

            Assert.Null(cache["https://example.com/unknown"]);
            Assert.Equal("settings", Download(cache[lastingUrl].Load().url).text);
            Assert.False(cache[lastingUrl].IsExpired);
            Thread.Sleep(60);
            Assert.True(cache[briefUrl].IsExpired);
        }
    }
}
