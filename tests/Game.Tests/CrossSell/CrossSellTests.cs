using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CrossSelling;
using CrossSelling.UI.GameList;
using IXBERO.Core;
using IXBERO.Promo;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.CrossSell
{
    public class CrossSellTests
    {
        const string Icons = "https://crossselling.gamestudio.example/crossselling/icons/";

        static string Game(string appId, string name, string icon)
        {
            return "{\"appId\":\"" + appId + "\",\"packageName\":\"" + appId + "\",\"downloadUrl\":\"https://play.example/store/apps/details?id=" + appId
                + "\",\"appIconUrl\":\"" + icon + "\",\"displayName\":\"" + name + "\",\"factor\":\"1\"}";
        }

        /// <summary>Serves this list of games on the cross-sell server.</summary>
        static void Serve(params string[] games)
        {
            GameScene.Serve("/crossselling/com.example.isocity.json", "[" + string.Join(",", games) + "]");
        }

        /// <summary>Serves this list of games and starts the game, until its list and icons are in.</summary>
        static List<CrossSellItem> Start(params string[] games)
        {
            GameScene.Start();
            Serve(games);
            return Loaded();
        }

        static string CachedList
        {
            get { return (string)Storage.Get(StorageLifecycle.Game).GetDictionary("xSellingStorage")["xSellingSettings"]; }
        }

        static List<CrossSellItem> Loaded()
        {
            GameScene.Frames(1);
            GameListViewController list = UnityEngine.Object.FindObjectOfType<GameListViewController>();
            Ads.AdScene.Until(() => list.ShownAlready);
            return ServiceLocator.Find<CrossSellManager>().Items;
        }

        static readonly string[] Games =
        {
            Game("com.example.isocity", "Iso City", Icons + "com.example.isocity.png"),
            Game("com.example.farmvalley", "Farm Valley", Icons + "com.example.farmvalley.png"),
            Game("com.example.airportcity", "Airport City", Icons + "com.example.airportcity.png"),
            Game("com.example.ghosttown", "Ghost Town", Icons + "com.example.nowhere.png")
        };

        [Fact]
        public void The_game_list_shows_the_other_games_with_icons_and_a_tap_opens_the_store_for_the_campaign()
        {
            List<CrossSellItem> items = Start(Games);
            Assert.Equal(new[] { true, true, true, false }, items.Select(i => i.Active));
            Assert.Equal(64, items[1].IconTexture.width);

            GameListViewController view = UnityEngine.Object.FindObjectOfType<GameListViewController>();
            FullOtherGameItem[] shown = view.GetComponentsInChildren<FullOtherGameItem>();
            Assert.Equal(new[] { "Farm Valley", "Airport City" }, shown.Select(item => item.nameLabel.text));
            Assert.Equal(Color.white, shown[0].icon.color);
            shown[0].OnPress();
            Assert.Equal(new[] { "https://play.example/store/apps/details?id=com.example.farmvalley&referrer=utm_source%3Dcom.example.isocity%26utm_medium%3Dquanotro_moregames%26utm_campaign%3Dquanotro_moregames" }, Application.openedURLs);
        }

        [Fact]
        public void A_restart_without_the_server_uses_the_cached_list_and_icons_and_an_expired_list_is_fetched_again()
        {
            Start(Games);
            string server = Environment.GetEnvironmentVariable("WWW_REDIRECT");
            Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:1");
            GameScene.Restart();
            List<CrossSellItem> cached = Loaded();
            Assert.Equal(3, cached.Count(i => i.Active));
            Assert.NotNull(cached[2].IconTexture);

            Environment.SetEnvironmentVariable("WWW_REDIRECT", server);
            Serve(Games.Append(Game("com.example.harbourtown", "Harbour Town", Icons + "com.example.harbourtown.png")).ToArray());
            GameScene.Restart();
            Loaded();
            Ads.AdScene.Until(() => UnityEngine.Time.time > 3f);
            Assert.DoesNotContain("harbourtown", CachedList);

            string index = Path.Combine(GameScene.Device, "WWWCache", "XSelling", "index.txt");
            File.WriteAllLines(index, File.ReadAllLines(index).Select(line => line.Substring(0, line.LastIndexOf('\t') + 1) + DateTime.UtcNow.AddMinutes(-1).Ticks));
            GameScene.Restart();
            Loaded();
            Ads.AdScene.Until(() => CachedList.Contains("harbourtown"));
            Assert.Contains("harbourtown", CachedList);
        }

        [Fact]
        public void Without_the_server_or_with_a_spoilt_list_there_are_no_games_and_nothing_breaks()
        {
            GameScene.Start();
            Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:1");
            GameScene.Restart();
            Ads.AdScene.Until(() => UnityEngine.Time.time > 2f);
            Assert.Empty(ServiceLocator.Find<CrossSellManager>().Items);

            Storage.Get(StorageLifecycle.Game).GetDictionary("xSellingStorage")["xSellingSettings"] = "[{\"appId\": oops";
            GameScene.Restart();
            Ads.AdScene.Until(() => UnityEngine.Time.time > 2f);
            Assert.Empty(ServiceLocator.Find<CrossSellManager>().Items);
        }

        [Fact]
        public void The_other_games_popup_comes_after_ten_minutes_past_level_ten_once_within_its_interval()
        {
            Start(Games);
            UnityEngine.EngineLoop.Run(700f, 1f);
            Assert.False(PopupScene().IsOpen);

            CIGGameState.Instance.EarnCurrencies(new Currencies("XP", 5500m));
            while (PopupScene().IsOpen)
            {
                PopupScene().Top.ClosePopup();
            }
            UnityEngine.EngineLoop.Run(6f, 1f);
            Assert.IsType<OtherGamesPopupState>(PopupScene().Top);
            Assert.Contains("screen QuanoTroPromo", GoogleAnalytics.sent);
            Assert.Equal(new[] { "Farm Valley", "Airport City" }, UnityEngine.Object.FindObjectOfType<OtherGamesPopupView>().GetComponentsInChildren<FullOtherGameItemNGUI>().Select(row => row.nameLabel.text));

            GameScene.Restart();
            Loaded();
            UnityEngine.EngineLoop.Run(700f, 1f);
            Assert.False(PopupScene().Top is OtherGamesPopupState);

            Storage.Get(StorageLifecycle.Game).GetDictionary("xSellingStorage")["LastOtherGamesPopup"] = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay) - 2;
            GameScene.Restart();
            Loaded();
            UnityEngine.EngineLoop.Run(700f, 1f);
            Assert.IsType<OtherGamesPopupState>(PopupScene().Top);
        }

        static PopupManager PopupScene()
        {
            return PopupManager.Instance;
        }

        [Fact]
        public void The_loading_screens_show_the_games_with_their_icons_and_one_not_installed_game()
        {
            Start(Games);
            LoadingScreenController loading = UnityEngine.Object.FindObjectOfType<LoadingScreenController>();
            Ads.AdScene.Until(() => loading.GetComponentsInChildren<MoreGamesIcon>().Length == 2);
            MoreGamesIcon[] icons = loading.GetComponentsInChildren<MoreGamesIcon>();
            Assert.Equal(new[] { "Farm Valley", "Airport City" }, icons.Select(icon => icon.name));
            Assert.Equal(64, icons[0].GetComponentInChildren<RawImage>().texture.width);

            SingleItemLoadingScreenController single = UnityEngine.Object.FindObjectOfType<SingleItemLoadingScreenController>();
            Ads.AdScene.Until(() => single.GetComponentInChildren<RawImage>(true).texture != null);
            Assert.Equal(64, single.GetComponentInChildren<RawImage>(true).texture.width);
            Assert.Equal("More games", single.GetComponentInChildren<Text>(true).text);
        }

        [Fact]
        public void A_promo_popup_shows_the_game_s_promo_image_and_opens_its_store_page()
        {
            Start(Games);
            QuanoTroGame[] games = null;
            QuanoTroGames service = UnityEngine.Object.FindObjectOfType<QuanoTroGames>();
            service.GetMoreGamesList(true, list => games = list, false);
            Ads.AdScene.Until(() => games != null);

            PromoPopupState promo = PopupScene().OpenPopup<PromoPopupState>();
            promo.Game = games[1];
            PromoPopupView view = UnityEngine.Object.FindObjectOfType<PromoPopupView>();
            UITexture image = view.transform.Find("promoImage").GetComponent<UITexture>();
            Ads.AdScene.Until(() => image.mainTexture != null);
            Assert.Equal(512, image.mainTexture.width);
            view.OnPromoClicked();
            Assert.Contains("details?id=com.example.airportcity&referrer=utm_source%3Dcom.example.isocity%26utm_medium%3Dquanotro_promo", Application.openedURLs.Last());
            Assert.False(PopupScene().IsOpen);
        }
    }
}
