using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using LanvoRix.Ads;
using LanvoRix.Tracking;
using UnityEngine;

/// <summary>
/// The game's side of the ad, tracking and web-service framework: it answers from the game's state and services.
/// The game's start registers it in the ServiceLocator.
/// </summary>
public class CIGGameInterface : MonoBehaviour, IGameInterface
{
	private const string UserIdKey = "userId";

	public GameObject fullscreenOverlay;

	private readonly List<Action<bool>> pauseHandlers = new List<Action<bool>>();
	private List<ITracker> trackers;
	private float volumeBeforeMute = 1f;

	void OnApplicationPause(bool paused)
	{
		foreach (Action<bool> handler in pauseHandlers.ToArray())
		{
			handler(paused);
		}
	}

	public IEnumerable<T> GetProviders<T>() where T : class
	{
		if (typeof(T) == typeof(ITracker))
		{
			if (trackers == null)
			{
				trackers = new List<ITracker> { new GoogleTracker(), new AdjustTracker() };
			}
			return trackers.Cast<T>();
		}
		if (typeof(T) == typeof(IVideoProvider))
		{
			VungleProvider.Instance.Init();
			AdColonyProvider.Instance.Init();
			return new object[] { VungleProvider.Instance, AdColonyProvider.Instance }.Cast<T>();
		}
		if (typeof(T) == typeof(IInterstitialProvider) || typeof(T) == typeof(IBannerProvider))
		{
			return new object[] { AdMobProvider.Instance }.Cast<T>();
		}
		return Enumerable.Empty<T>();
	}

	/// <summary>
	/// A phone under seven inches across, a tablet from there, by the island screen's size and density.
	/// </summary>
	public DeviceFormFactor GetDeviceFormFactor()
	{
		IsometricIsland island = FindObjectOfType<IsometricIsland>();
		Rect screen = island.islandCamera.pixelRect;
		return Mathf.Sqrt(screen.width * screen.width + screen.height * screen.height) / island.dpi < 7f ? DeviceFormFactor.Phone : DeviceFormFactor.Tablet;
	}

	public bool RepositionAdmobBanner(int offset)
	{
		return true;
	}

	public void TrackScreenView(string screen)
	{
		Singleton<Trackers>.Instance.Track(new ScreenView(screen));
	}

	public void RegisterOnApplicationPauseHandler(Action<bool> action)
	{
		pauseHandlers.Add(action);
	}

	/// <summary>
	/// The player's id, made once and kept on the device.
	/// </summary>
	public long GetUserId()
	{
		Dictionary<string, object> root = Storage.Get(StorageLifecycle.Forever).Root;
		if (!root.ContainsKey(UserIdKey))
		{
			root[UserIdKey] = (long)UnityEngine.Random.Range(1, int.MaxValue);
		}
		return (long)root[UserIdKey];
	}

	public bool IsWebServiceAvailable()
	{
		return CIGWebService.Instance != null;
	}

	public void RegisterPullRequestCompletedHandler(Action action)
	{
		CIGWebService.Instance.PullRequestCompleted += action;
	}

	public Dictionary<string, string> GetServerSettings()
	{
		return CIGWebService.Instance.GameSettings;
	}

	public void ForcePullRequest()
	{
		CIGWebService.Instance.ForcePullRequest();
	}

	public void MuteAudio()
	{
		volumeBeforeMute = AudioListener.volume;
		AudioListener.volume = 0f;
	}

	public void RestoreAudio()
	{
		AudioListener.volume = volumeBeforeMute;
	}

	public long GetTotalMinutesPlayed()
	{
		return CIGGameState.Instance.TotalMinutesPlayed;
	}

	/// <summary>
	/// Tells the player about the game's ads, when no other popup is open.
	/// </summary>
	public bool ShowAdInfoPopup()
	{
		if (!PopupManager.IsAvailable || PopupManager.Instance.IsOpen)
		{
			return false;
		}
		PopupManager.Instance.OpenPopup<GenericPopupState>().UpdateInfo(null, null, Localization.Get("ads_info_title"), Localization.Get("ads_info_body"), Localization.Get("ok"), null, null, null, null, true);
		return true;
	}

	public void ShowFullscreenOverlay()
	{
		fullscreenOverlay.SetActive(true);
	}

	public void HideFullscreenOverlay()
	{
		fullscreenOverlay.SetActive(false);
	}

	public void AddVideoWatched()
	{
		FindObjectOfType<CIGAchievementManager>().RegisterVideoWatchedEvent();
	}

	public void TrackVideoWatched(string providerName)
	{
		Singleton<Trackers>.Instance.Track(new VideoWatched(providerName));
	}

	public string GetCountryCode()
	{
		return RegionInfo.CurrentRegion.TwoLetterISORegionName;
	}

	public INativeBindings GetNativeBindings()
	{
		return MultiplatformManager.Instance.NativeBindings;
	}
}
