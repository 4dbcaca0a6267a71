// Stand-in for the AdColony (2.x) plugin: video ads without an ad network. After Configure the first zone's video
// "loads" a frame later; showing it raises the plugin's own events (finished a frame later, the next video loaded
// the frame after).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdColony
{
    static readonly List<string> zones = new List<string>();
    static readonly HashSet<string> loadedZones = new HashSet<string>();

    public static event Action<bool> OnVideoFinished;
    public static event Action<bool, string> OnAdAvailabilityChange;

    /// <summary>Starts the SDK (once) with its zones; a frame later the first zone's video has loaded.</summary>
    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        if (zones.Count > 0)
        {
            return;
        }
        if (zoneIds != null)
        {
            foreach (string zone in zoneIds)
            {
                if (!string.IsNullOrEmpty(zone) && !zones.Contains(zone))
                {
                    zones.Add(zone);
                }
            }
        }
        Debug.Log("AdColony: configured app " + appId + " " + appVersion + " with " + zones.Count + " zone(s)");
        LoadLater();
    }

    static void LoadLater()
    {
        if (zones.Count == 0)
        {
            return;
        }
        string zone = zones[0];
        EngineLoop.Later(delegate
        {
            loadedZones.Add(zone);
            if (OnAdAvailabilityChange != null)
            {
                OnAdAvailabilityChange(true, zone);
            }
        });
    }

    public static bool IsVideoAvailable()
    {
        return zones.Count > 0 && loadedZones.Contains(zones[0]);
    }

    public static string StatusForZone(string zoneId)
    {
        if (zoneId == null || !zones.Contains(zoneId))
        {
            return "invalid";
        }
        return loadedZones.Contains(zoneId) ? "active" : "loading";
    }

    public static bool ShowVideoAd()
    {
        if (!IsVideoAvailable())
        {
            return false;
        }
        loadedZones.Remove(zones[0]);
        Debug.Log("AdColony: video playing in zone " + zones[0]);
        EngineLoop.Later(delegate
        {
            if (OnVideoFinished != null)
            {
                OnVideoFinished(true);
            }
            LoadLater();
        });
        return true;
    }

    /// <summary>A new player: the SDK is not configured and nobody listens to it.</summary>
    internal static void Reset()
    {
        loadedZones.Clear();
        zones.Clear();
        OnVideoFinished = null;
        OnAdAvailabilityChange = null;
    }
}
