using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;
using UnityEngine.iOS;
using Xunit;

namespace Game.Tests.Sales
{
    public class SaleAndNotificationTests
    {
        static List<string> changes = new List<string>();

        static void StartWithSales()
        {
            GameScene.Start();
            changes.Clear();
            CIGSaleManager.Instance.SaleChanged += (oldSale, newSale) => changes.Add(string.Join(",", new[] { newSale.Private ? "private" : null, newSale.Cash ? "cash" : null, newSale.Gold ? "gold" : null, newSale.Expansions ? "expansions" : null }.Where(t => t != null)));
            Ads.AdScene.Until(() => CIGWebService.Instance.GameSettings != null);
            GameScene.Frames(1);
            changes.Clear();
        }

        /// <summary>The end of the private sale as the sale manager keeps it with the game.</summary>
        static DateTime PrivateSaleEnd()
        {
            return new DateTime((long)Storage.Get(StorageLifecycle.Game).GetDictionary("SaleManager")["PrivateSaleExpiration"], DateTimeKind.Utc);
        }

        static void ReachLevel(int level)
        {
            CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 50m * level * (level - 1) - CIGGameState.Instance.GetValue("XP", 0m)));
        }

        static void ServeSettings(string json)
        {
            GameScene.Serve("/webservice/settings?game=isocity", json);
        }

        [Fact]
        public void Level_twelve_after_the_tutorial_brings_a_36_hour_private_sale_that_survives_a_restart()
        {
            StartWithSales();
            GameObject.Find("/Island").GetComponent<CIGTutorialManager>().state = CIGTutorialState.Road;
            ReachLevel(12);
            Assert.False(CIGSaleManager.Instance.CurrentSale.Private);

            GameObject.Find("/Island").GetComponent<CIGTutorialManager>().state = CIGTutorialState.Finished;
            ReachLevel(11);
            Assert.False(CIGSaleManager.Instance.CurrentSale.Private);
            StartWithSales();
            ReachLevel(12);
            GameScene.Frames(1);
            CIGSaleManager.Sale sale = CIGSaleManager.Instance.CurrentSale;
            Assert.True(sale.Private && sale.Cash && sale.Gold);
            Assert.InRange((PrivateSaleEnd() - DateTime.UtcNow).TotalHours, 35.9, 36);
            Assert.Equal(new[] { "private,cash,gold" }, changes);

            GameScene.Restart();
            GameScene.Frames(1);
            Assert.True(CIGSaleManager.Instance.CurrentSale.Private);
        }

        [Fact]
        public void A_later_private_sale_waits_for_three_days_two_levels_and_an_hour_of_play_and_lasts_two_hours()
        {
            StartWithSales();
            ReachLevel(12);
            Dictionary<string, object> saved = Storage.Get(StorageLifecycle.Game).GetDictionary("SaleManager");
            saved["PrivateSaleExpiration"] = DateTime.UtcNow.AddSeconds(-1).Ticks;
            GameScene.Restart();
            StartWithSalesAfterRestart();
            ReachLevel(13);
            saved = Storage.Get(StorageLifecycle.Game).GetDictionary("SaleManager");
            EngineLoop.Run(1800f, 10f);
            saved["PrivateSaleTimestamp"] = DateTime.UtcNow.AddDays(-3).Ticks;
            Assert.False(CIGSaleManager.Instance.CurrentSale.Private);
            EngineLoop.Run(1900f, 10f);
            Assert.False(CIGSaleManager.Instance.CurrentSale.Private);

            ReachLevel(14);
            GameScene.Frames(1);
            Assert.True(CIGSaleManager.Instance.CurrentSale.Private);
            Assert.InRange((PrivateSaleEnd() - DateTime.UtcNow).TotalHours, 1.9, 2);
        }

        static void StartWithSalesAfterRestart()
        {
            changes.Clear();
            Ads.AdScene.Until(() => CIGWebService.Instance.GameSettings != null);
            GameScene.Frames(1);
        }

        [Fact]
        public void The_server_s_sale_joins_the_current_sale_until_it_expires()
        {
            ServeSettings("{\"sale\":\"cash,expansions\",\"saleExpiry\":\"" + DateTime.UtcNow.AddSeconds(2).ToString("yyyy-MM-ddTHH:mm:ssZ") + "\"}");
            StartWithSales();
            CIGSaleManager.Sale sale = CIGSaleManager.Instance.CurrentSale;
            Assert.True(sale.Cash && sale.Expansions && !sale.Gold);

            Thread.Sleep(2100);
            GameScene.Frames(1);
            Assert.False(CIGSaleManager.Instance.CurrentSale.HasSale);
            Assert.Equal("", changes.Last());
            ServeSettings("{\"sale\":\"\"}");
        }

        [Fact]
        public void A_sale_reads_its_comma_separated_types_and_combines_with_another_until_the_earlier_expiry()
        {
            CIGSaleManager.Sale items = new CIGSaleManager.Sale("gold,unit.house", "offerwall");
            Assert.True(items.Gold && items.Items && items.Offerwall && !items.Cash && !items.Private);
            CIGSaleManager.Sale soon = new CIGSaleManager.Sale(DateTime.UtcNow.AddHours(1), CIGSaleManager.Sale.PrivateSaleType);
            CIGSaleManager.Sale combined = soon.Combine(items);
            Assert.True(combined.Private && combined.Cash && combined.Gold && combined.Items);
            Assert.Equal(soon.Expiration, combined.Expiration);
            Assert.Same(soon, soon.Combine(new CIGSaleManager.Sale()));
            Assert.Equal("[Sale: gold,unit.house,offerwall (Expires in: never)]", items.ToString());
            Assert.Equal("[Sale: empty (Expires in: never)]", new CIGSaleManager.Sale().ToString());
            Assert.StartsWith("[Sale: private (Expires in: 1h 00m", new CIGSaleManager.Sale(DateTime.UtcNow.AddHours(1).AddSeconds(5), "private").ToString());
        }

        [Fact]
        public void Going_to_the_background_schedules_a_notification_per_running_construction_numbered_when_badges_are_on()
        {
            ServeSettings("{\"useBadge\":true}");
            GameScene.Start();
            Ads.AdScene.Until(() => CIGWebService.Instance.UseBadge);
            CityIsland island = GameObject.Find("/Island").GetComponent<CityIsland>();
            CIGGameState.Instance.EarnCurrencies(new Currencies("Cash", 1000m));
            foreach (string name in new[] { "Park", "House" })
            {
                island.StartBuilding(island.tilePrefabs.First(p => p.name == name));
                UnityEngine.Object.FindObjectOfType<StateMachine>().GetComponentInChildren<HUDConfirmView>(true).OnOKButtonClicked();
            }
            GameScene.Frames(1);

            EngineLoop.Broadcast("OnApplicationPause", true);
            LocalNotification[] scheduled = NotificationServices.scheduledLocalNotifications;
            Assert.Equal(new[] { "Your Park is built!", "Your House is built!" }, scheduled.Select(n => n.alertBody));
            Assert.Equal(new[] { 1, 2 }, scheduled.Select(n => n.applicationIconBadgeNumber));
            Assert.InRange((scheduled[1].fireDate - DateTime.Now).TotalSeconds, 28, 30);

            EngineLoop.Broadcast("OnApplicationPause", false);
            Assert.Empty(NotificationServices.scheduledLocalNotifications);
            CIGSettings.Instance.NotificationsEnabled = false;
            EngineLoop.Broadcast("OnApplicationPause", true);
            Assert.Empty(NotificationServices.scheduledLocalNotifications);
            ServeSettings("{\"useBadge\":false}");
        }
    }
}
