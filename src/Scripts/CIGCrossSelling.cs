using CrossSelling;
using CrossSelling.UI.GameList;
using IXBERO.Core;
using IXBERO.Promo;
using IXBERO.Scheduling;
using LanvoRix;
using UnityEngine;

/// <summary>
/// Starts the game's cross-selling: the loader of the maker's other games (their list on the cross-sell server, this
/// game's id, the device's store bindings), the manager that offers the other-games popup, the game list screen
/// and the loading screens.
/// </summary>
public class CIGCrossSelling : MonoBehaviour
{
	public string gameId = "com.example.isocity";
	public string crossSellUrl = "https://crossselling.gamestudio.example/crossselling/com.example.isocity.json";
	public GameListStateController gameList;
	public LoadingScreenController loadingScreen;
	public SingleItemLoadingScreenController singleItemLoadingScreen;

	private CIGCrossSellManager manager;

	void Start()
	{
		INativeBindings bindings = MultiplatformManager.Instance.NativeBindings;
		Scheduler scheduler = ServiceLocator.Find<Scheduler>();
		CrossSellLoader loader = new CrossSellLoader(scheduler, gameId, crossSellUrl, bindings.IsAppInstalled, bindings.OpenAppInStore);
		GameObject island = GameObject.Find("/Island");
		manager = new CIGCrossSellManager(scheduler, loader, island.GetComponent<CIGGameState>(), island.GetComponent<CIGTutorialManager>());
		manager.Start();
		gameList.InjectCrossSellLoader(loader);
		loadingScreen.Initialise(gameId);
		singleItemLoadingScreen.Initialise(gameId);
		singleItemLoadingScreen.Show();
	}
}
