// Stand-in for the Vungle plugin: video ads without an ad network. After init an ad "loads" a frame later;
// playing it raises the plugin's own events (finished a frame later, the next ad loaded the frame after).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
    public bool WasCallToActionClicked { get; set; }
    public double TimeWatched { get; set; }
    public double TotalDuration { get; set; }
}

public static class Vungle
{
    const double VideoSeconds = 30d;

    static bool initialized;
    static bool available;

    public static event Action<bool> adPlayableEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    /// <summary>Starts the SDK (once); a frame later its first ad has loaded.</summary>
    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
        Debug.Log("Vungle: initialized with app id " + androidAppId);
        EngineLoop.Later(AdLoaded);
    }

    static void AdLoaded()
    {
        available = true;
        if (adPlayableEvent != null)
        {
            adPlayableEvent(true);
        }
    }

    public static bool isAdvertAvailable()
    {
        return available;
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        if (!available)
        {
            return;
        }
        available = false;
        Debug.Log("Vungle: ad playing" + (options == null || options.Count == 0 ? string.Empty : " (" + string.Join(", ", options.Select(o => o.Key + "=" + o.Value)) + ")"));
        if (adPlayableEvent != null)
        {
            adPlayableEvent(false);
        }
        EngineLoop.Later(delegate
        {
            if (onAdFinishedEvent != null)
            {
                onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true, WasCallToActionClicked = false, TimeWatched = VideoSeconds, TotalDuration = VideoSeconds });
            }
            EngineLoop.Later(AdLoaded);
        });
    }

    /// <summary>A new player: the SDK is not started and nobody listens to it.</summary>
    internal static void Reset()
    {
        available = false;
        initialized = false;
        adPlayableEvent = null;
        onAdFinishedEvent = null;
    }
}
