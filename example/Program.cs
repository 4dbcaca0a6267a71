// The start: does the host's part, as the Unity player would, and no more. It starts the stand-in game server
// (unless WWW_REDIRECT already names one) and points the WWW stand-in at it, builds the objects that the
// game's scenes hold, in code, then steps the frame loop for the frames or seconds given on the command line
// (--frames N or --seconds S; five seconds by default) in real time, as the player does, the game's Debug output
// going to the console, and tells the scripts that the application quits.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Reflection;
using IXBERO.Core;
using IXBERO.Scheduling;
using CrossSelling.UI.GameList;
using IXBERO.Promo;
using LanvoRix;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Example
{
    public static class Program
    {
        public const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            int frames = Mathf.RoundToInt(5f / FrameTime);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                float value;
                bool number = float.TryParse(args[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                if (number && args[i] == "--frames")
                {
                    frames = (int)value;
                }
                else if (number && args[i] == "--seconds")
                {
                    frames = Mathf.CeilToInt(value / FrameTime);
                }
                else
                {
                    Console.Error.WriteLine("usage: example [--frames N | --seconds S]");
                    return 2;
                }
            }

            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_REDIRECT")))
            {
                Environment.SetEnvironmentVariable("WWW_REDIRECT", GameServer.Server.Start(0).Url);
            }
            BuildScene();
            Stopwatch clock = Stopwatch.StartNew();
            for (int frame = 0; frame < frames; frame++)
            {
                EngineLoop.Step(FrameTime);
                int ahead = (int)((frame + 1) * FrameTime * 1000f - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            }
            EngineLoop.Broadcast("OnApplicationQuit", null);
            Debug.Log(string.Format(CultureInfo.InvariantCulture, "Ran {0} frames, {1:F1} s of game time.", Time.frameCount, Time.time));
            return 0;
        }

        /// <summary>Builds the objects that the game's scenes hold.</summary>
        public static void BuildScene()
        {
            GameObject start = new GameObject("Game");
            start.AddComponent<Scheduler>();
            start.AddComponent<TimerManager>();
            CIGGameInterface game = start.AddComponent<CIGGameInterface>();
            start.AddComponent<CIGGameStart>();
            new GameObject("QuanoTroServices").AddComponent<CIGQuanoTroServices>();
            new GameObject("Notifications").AddComponent<CIGLocalNotificationManager>();
            BuildIsland();
            game.fullscreenOverlay = GameObject.Find("/GUI/FullscreenOverlay");
            game.fullscreenOverlay.SetActive(false);
        }

        /// <summary>The island: the water around it, its camera, a 40 x 40 grid with its overlay, the input that pans, zooms and taps it, its
        /// game state, land, achievements, builder and destroyer, the prefabs of what can be built, and the HUD.</summary>
        static void BuildIsland()
        {
            new GameObject("Variables").AddComponent<CIGVariables>();
            new GameObject("WebService").AddComponent<CIGWebService>();
            GameObject water = new GameObject("Water");
            water.transform.position = new Vector3(-290f, 270f, 50f);
            water.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(580, 580), new Rect(0, 0, 580, 580), new Vector2(0.5f, 0.5f), 1f);
            WaterTiler tiler = water.AddComponent<WaterTiler>();
            tiler.tilesX = 2;
            tiler.tilesY = 2;
            Camera camera = new GameObject("IslandCamera").AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, -20f, -100f);

            GameObject islandObject = new GameObject("Island");
            islandObject.SetActive(false);
            CityIsland island = islandObject.AddComponent<CityIsland>();
            island.islandCamera = camera;
            island.islandWorldBounds = new Bounds(new Vector3(0f, -20f, 0f), new Vector3(84f, 44f, 0f));
            GameObject gridObject = new GameObject("Grid");
            gridObject.transform.SetParent(islandObject.transform);
            island.grid = gridObject.AddComponent<Grid>();
            gridObject.AddComponent<GridOverlay>();
            islandObject.AddComponent<IslandInput>();
            island.gameState = islandObject.AddComponent<CIGGameState>();
            islandObject.AddComponent<CIGExpansions>();
            islandObject.AddComponent<CIGAchievementManager>();
            islandObject.AddComponent<CIGTutorialManager>().state = CIGTutorialState.Finished;
            island.builder = islandObject.AddComponent<CIGBuilder>();
            island.destroyer = islandObject.AddComponent<CIGDestroyer>();
            island.tilePrefabs = BuildPrefabs();
            islandObject.SetActive(true);
            new GameObject("SaleManager").AddComponent<CIGSaleManager>();
            BuildGui(island.tilePrefabs[0].transform.parent.gameObject);
        }

        /// <summary>The prefabs of the island's tiles, kept under an inactive holder as assets are.</summary>
        static GameObject[] BuildPrefabs()
        {
            GameObject holder = new GameObject("Prefabs");
            holder.SetActive(false);
            GameObject road = Tile(holder, "Road", 1, 1);
            road.AddComponent<Road>();
            CIGBuilding house = Tile(holder, "House", 2, 2).AddComponent<CIGBuilding>();
            Building(house, "house", 1, 500, 0, 20, 30f, 0);
            house.people = 20;
            CIGBuilding park = Tile(holder, "Park", 1, 1).AddComponent<CIGBuilding>();
            Building(park, "park", 2, 300, 0, 10, 20f, 3);
            park.baseHappinessValue = 30;
            CIGTradingCenter trading = Tile(holder, "TradingCenter", 3, 3).AddComponent<CIGTradingCenter>();
            Building(trading, "trading_center", 5, 2000, 2, 100, 120f, 5);
            CIGCurrencyExchangeOffice exchange = Tile(holder, "ExchangeOffice", 2, 2).AddComponent<CIGCurrencyExchangeOffice>();
            Building(exchange, "exchange_office", 3, 1500, 0, 50, 60f, 2);
            exchange.deals = new[]
            {
                new CIGCurrencyExchangeOffice.ExchangeDeal { gold = 1, cash = 15000, level = 0 },
                new CIGCurrencyExchangeOffice.ExchangeDeal { gold = 5, cash = 90000, level = 1 }
            };
            return new[] { road, house.gameObject, park.gameObject, trading.gameObject, exchange.gameObject };
        }

        static GameObject Tile(GameObject holder, string name, int sizeU, int sizeV)
        {
            GameObject tile = new GameObject(name);
            tile.transform.SetParent(holder.transform);
            tile.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(200 * sizeU, 100 * sizeV), new Rect(0, 0, 200 * sizeU, 100 * sizeV), new Vector2(0.5f, 0f), 100f);
            BoxCollider2D footprint = tile.AddComponent<BoxCollider2D>();
            footprint.size = new Vector2(sizeU, sizeV * 0.5f);
            footprint.offset = new Vector2((sizeV - sizeU) / 2f, (sizeU + sizeV) / 4f);
            GridTile gridTile = tile.AddComponent<GridTile>();
            gridTile.gridSizeU = sizeU;
            gridTile.gridSizeV = sizeV;
            return tile;
        }

        static void Building(CIGBuilding building, string key, int unlockLevel, int cash, int gold, int xp, float constructionSeconds, int maximumLevel)
        {
            building.localNameKey = key;
            building.infoKey = key + "_info";
            building.unlockLevel = unlockLevel;
            building.cashPrice = cash;
            building.goldPrice = gold;
            building.xpReward = xp;
            building.constructionDuration = constructionSeconds;
            building.upgradeDuration = constructionSeconds * 2f;
            building.maximumLevel = maximumLevel;
        }

        /// <summary>The screens: the HUD, its confirm bar and the popups, each state with its view, the views' widgets
        /// wired as their prefabs hold them, and the PopupManager.</summary>
        static void BuildGui(GameObject prefabs)
        {
            GameObject gui = new GameObject("GUI");
            gui.SetActive(false);
            StateMachine machine = gui.AddComponent<StateMachine>();
            gui.AddComponent<PopupManager>();
            machine.startState = State<HUDState>(gui, "HUD", View<HUDView>(gui));
            State<HUDConfirmState>(gui, "HUDConfirm", View<HUDConfirmView>(gui));
            State<BuildingPopupState>(gui, "BuildingPopup", View<BuildingPopupView>(gui));
            State<BuyBuildingPopupState>(gui, "BuyBuildingPopup", View<BuyBuildingPopupView>(gui));
            State<BuyExpansionPopupState>(gui, "BuyExpansionPopup", View<BuyExpansionPopupView>(gui));
            CurrencyExchangeOfficePopupView exchange = View<CurrencyExchangeOfficePopupView>(gui);
            exchange.ExchangeCurrencyButtonPrefab = Prefab<ExchangeButton>(prefabs).gameObject;
            exchange.ExchangeCurrencyButtonPrefab.AddComponent<UIPanel>();
            State<CurrencyExchangeOfficePopupState>(gui, "CurrencyExchangeOfficePopup", exchange);
            State<GenericPopupState>(gui, "GenericPopup", View<GenericPopupView>(gui));
            State<AchievementPopupState>(gui, "AchievementPopup", View<AchievementPopupView>(gui));
            AchievementsListPopupView achievements = View<AchievementsListPopupView>(gui);
            achievements.AchievementItemPrefab = Prefab<AchievementItem>(prefabs).gameObject;
            State<AchievementsListPopupState>(gui, "AchievementsListPopup", achievements);
            State<SpeedupPopupState>(gui, "SpeedupPopup", View<SpeedupPopupView>(gui));
            LanguagePopupView languages = View<LanguagePopupView>(gui);
            foreach (CIGEnums.ELanguage language in new[] { CIGEnums.ELanguage.English, CIGEnums.ELanguage.German, CIGEnums.ELanguage.French })
            {
                Widget<LanguageItem>(languages, language.ToString()).language = language;
            }
            State<LanguagePopupState>(gui, "LanguagePopup", languages);
            LeaderboardsPopupView leaderboards = View<LeaderboardsPopupView>(gui);
            leaderboards.recyclerView.itemPrefab = Prefab<LeaderboardItem>(prefabs).gameObject;
            State<LeaderboardsPopupState>(gui, "LeaderboardsPopup", leaderboards);
            LevelUpPopupView levelUp = View<LevelUpPopupView>(gui);
            for (int i = 1; i <= 2; i++)
            {
                Transform building = Widget<Transform>(levelUp.Grid, "Building" + i);
                levelUp.transform.Find("BuildingIcon" + i).SetParent(building);
                levelUp.transform.Find("BuildingLabel" + i).SetParent(building);
            }
            State<LevelUpPopupState>(gui, "LevelUpPopup", levelUp);
            MoreCashGoldPopupState moreCurrency = State<MoreCashGoldPopupState>(gui, "MoreCashGoldPopup", null);
            moreCurrency.view = Wire(Widget<MoreCashGoldPopupView>(machine, "MoreCashGoldPopupView"));
            moreCurrency.view.gameObject.SetActive(false);
            moreCurrency.view.State = moreCurrency;
            moreCurrency.view.PaymentButtonPrefab = Prefab<BuyMoreCurrencyButton>(prefabs).gameObject;
            moreCurrency.packs = new[]
            {
                new BuyMoreCurrencyButton.BuyMoreCurrency { productId = "isocity.cash.small", currency = "Cash", amount = 25000, price = "0.99" },
                new BuyMoreCurrencyButton.BuyMoreCurrency { productId = "isocity.cash.large", currency = "Cash", amount = 150000, price = "4.99" },
                new BuyMoreCurrencyButton.BuyMoreCurrency { productId = "isocity.gold.small", currency = "Gold", amount = 10, price = "0.99" }
            };
            State<OtherGamesPopupState>(gui, "OtherGamesPopup", View<OtherGamesPopupView>(gui)).itemPrefab = Prefab<FullOtherGameItemNGUI>(prefabs).gameObject;
            State<PromoPopupState>(gui, "PromoPopup", View<PromoPopupView>(gui));
            Widget<UIWidget>(machine, "FullscreenOverlay");
            CIGGameStart start = Wire(GameObject.Find("/Game").GetComponent<CIGGameStart>());
            Set(start.gameList.GetComponentInChildren<GameListViewController>(true), "OtherGamePrefab", Prefab<FullOtherGameItem>(prefabs).gameObject);
            Set(start.loadingScreen, "otherGamePrefab", Prefab<MoreGamesIcon>(prefabs).gameObject);
            gui.SetActive(true);
        }

        static T View<T>(GameObject gui) where T : GUIView
        {
            GameObject view = new GameObject(typeof(T).Name);
            view.transform.SetParent(gui.transform);
            view.SetActive(false);
            return Wire(view.AddComponent<T>());
        }

        static T Prefab<T>(GameObject prefabs) where T : Component
        {
            GameObject item = new GameObject(typeof(T).Name);
            item.transform.SetParent(prefabs.transform);
            return Wire(item.AddComponent<T>());
        }

        static T Widget<T>(Component parent, string name) where T : Component
        {
            GameObject widget = new GameObject(name);
            widget.transform.SetParent(parent.transform);
            return widget.AddComponent<T>();
        }

        /// <summary>Gives each component field of a view or item (a widget, a sub-screen) a component of its own on a child,
        /// wired the same way, as its prefab holds it: a button gets its label, an array of widgets one widget, an array of
        /// tweens none, a GameObject field an empty child; prefab fields are left to the caller.</summary>
        static T Wire<T>(T owner) where T : Component
        {
            for (Type type = owner.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type widget = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                    if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) || field.Name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase) || field.GetValue(owner) != null)
                    {
                        continue;
                    }
                    if (widget == typeof(GameObject))
                    {
                        field.SetValue(owner, Widget<Transform>(owner, field.Name).gameObject);
                    }
                    if (!typeof(Component).IsAssignableFrom(widget) || typeof(State).IsAssignableFrom(widget) || typeof(Transform).IsAssignableFrom(widget))
                    {
                        continue;
                    }
                    if (field.FieldType.IsArray)
                    {
                        Array widgets = Array.CreateInstance(widget, widget.IsAbstract ? 0 : 1);
                        if (!widget.IsAbstract)
                        {
                            widgets.SetValue(Widget<Transform>(owner, field.Name).gameObject.AddComponent(widget), 0);
                        }
                        field.SetValue(owner, widgets);
                        continue;
                    }
                    Component added = Wire(Widget<Transform>(owner, field.Name).gameObject.AddComponent(widget));
                    if (added is UIButton)
                    {
                        Widget<UILabel>(added, "Label");
                    }
                    field.SetValue(owner, added);
                }
            }
            return owner;
        }

        /// <summary>Sets a field the way the editor sets a prefab's serialized field, private ones too.</summary>
        static void Set(object owner, string field, object value)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo found = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (found != null)
                {
                    found.SetValue(owner, value);
                    return;
                }
            }
        }

        static T State<T>(GameObject gui, string name, GUIView view) where T : State
        {
            GameObject state = new GameObject(name);
            state.transform.SetParent(gui.transform);
            T added = state.AddComponent<T>();
            added.view = view;
            return added;
        }
    }
}
