// Stand-in for the Google Analytics plugin: each hit is logged and recorded as one readable line for the host
// (e.g. "event Gold/Expansion/#1/5", "screen AdMob Interstitial"); nothing is sent anywhere.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GoogleAnalytics
{
    static readonly List<string> hits = new List<string>();

    /// <summary>The hits sent, oldest first (for the host; emptied by EngineLoop.Reset).</summary>
    public static IList<string> sent
    {
        get { return hits.AsReadOnly(); }
    }

    static void Send(string line)
    {
        hits.Add(line);
        Debug.Log("GoogleAnalytics: " + line);
    }

    public static void StartSession(string trackingId)
    {
        Send("session " + trackingId);
    }

    public static void LogEvent(string category, string action, string label, long value)
    {
        Send("event " + category + "/" + action + "/" + label + "/" + value.ToString(CultureInfo.InvariantCulture));
    }

    public static void LogScreen(string screenName)
    {
        Send("screen " + screenName);
    }

    public static void LogTransaction(string orderId, string productId, double revenue, string name, string category)
    {
        Send("transaction " + orderId + "/" + productId + "/" + revenue.ToString(CultureInfo.InvariantCulture) + "/" + name + "/" + category);
    }

    internal static void Reset()
    {
        hits.Clear();
    }
}
