using System.Collections;
using CrossSelling;
using CrossSelling.UI.GameList;
using IXBERO.Cloud;
using IXBERO.Core;
using IXBERO.Promo;
using IXBERO.Scheduling;
using LanvoRix;
using LanvoRix.Ads;
using LanvoRix.Tracking;
using UnityEngine;

/// <summary>
/// The game's start, beside the Scheduler and the CIGGameInterface in the game's scene: it registers them in the
/// ServiceLocator, then starts what the game runs on (the install with the cloud, the ad
/// SDK and managers, the rating prompt, notifications, cross-selling with its screens) and tells them of the game's moments:
/// each second played and each new level, and going to the background and coming back.
/// </summary>
public class CIGGameStart : MonoBehaviour
{
	public string appId = "com.example.isocity";
	public int buildVersion = 1;
	public string crossSellUrl = "https://crossselling.gamestudio.example/crossselling/com.example.isocity.json";
	public GameListStateController gameList;
	public LoadingScreenController loadingScreen;
	public SingleItemLoadingScreenController singleItemLoadingScreen;

	private CIGRatingRequestManager ratingRequests;
	private CIGCrossSellManager crossSell;
	private float sessionSeconds;

	void Awake()
	{
		ServiceLocator.RegistorServiceObject<Scheduler>(GetComponent<Scheduler>());
		ServiceLocator.RegistorServiceObject<IScheduler>(GetComponent<Scheduler>());
		ServiceLocator.RegistorServiceObject<IGameInterface>(GetComponent<CIGGameInterface>());
	}

	IEnumerator Start()
	{
		IGameInterface game = GetComponent<CIGGameInterface>();
		INativeBindings bindings = game.GetNativeBindings();
		ApplovinHelper.InitializeSdk();
		DefaultInterstitialManager.Instance.OnLoadingScreen();
		DefaultBannerManager banners = DefaultBannerManager.Instance;
		DefaultVideoManager videos = DefaultVideoManager.Instance;
		CIGGameState.Instance.ValueChangedEvent += OnGameStateChanged;
		Messenger messenger = new Messenger();
		messenger.Subscribe<RatingRequestManager.RatingScreenEvent>(screen => game.TrackScreenView(screen.ScreenName));
		ratingRequests = new CIGRatingRequestManager(this, bindings, messenger, appId, buildVersion);
		CIGLocalNotificationManager.Instance.RequestPermissions();
		CIGWebService.Instance.PullRequestCompleted += () => Debug.Log("Web service pull done; sale: " + CIGSaleManager.Instance.CurrentSale);

		CrossSellLoader loader = new CrossSellLoader(ServiceLocator.Find<IScheduler>(), appId, crossSellUrl, bindings.IsAppInstalled, bindings.OpenAppInStore);
		loader.IconsLoaded += (sender, e) => Debug.Log("Cross-sell list loaded: " + e.Items.Count + " games");
		crossSell = new CIGCrossSellManager(ServiceLocator.Find<Scheduler>(), loader, CIGGameState.Instance, FindObjectOfType<CIGTutorialManager>());
		crossSell.Start();
		gameList.InjectCrossSellLoader(loader);
		loadingScreen.Initialise(appId);
		singleItemLoadingScreen.Initialise(appId);
		singleItemLoadingScreen.Show();

		IPlayernameController playernames = CIGQuanoTroServices.Instance.Playernames;
		if (!playernames.IsInstallRegistered)
		{
			yield return playernames.RegisterInstall();
		}
		Debug.Log("Install " + playernames.InstallUuid + (playernames.IsInstallRegistered ? " registered" : " not registered"));
	}

	void Update()
	{
		int before = (int)sessionSeconds;
		sessionSeconds += Time.unscaledDeltaTime;
		if ((int)sessionSeconds > before)
		{
			DefaultInterstitialManager.Instance.OnSecondsPlayed((int)sessionSeconds);
		}
	}

	/// <summary>
	/// Going to the background schedules the game's notifications; coming back cancels them.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			CIGLocalNotificationManager.Instance.SetNotifications();
		}
		else
		{
			CIGLocalNotificationManager.Instance.CancelAllNotifications();
		}
	}

	private void OnGameStateChanged(string key, object oldValue, object newValue)
	{
		if (key == CIGGameState.LevelKey)
		{
			DefaultInterstitialManager.Instance.OnLevelUp((int)newValue);
			ratingRequests.NotifyInterestingEvent();
		}
	}
}
