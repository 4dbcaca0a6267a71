// Stand-in for the Adjust plugin: each tracked event is logged and recorded as one readable line for the host
// (e.g. "event tok123 userId=id:7 userKey=abc"); nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public static class Adjust
{
    static readonly List<string> events = new List<string>();

    /// <summary>The events sent, oldest first (for the host; emptied by EngineLoop.Reset).</summary>
    public static IList<string> sent
    {
        get { return events.AsReadOnly(); }
    }

    public static void trackEvent(string eventToken, Dictionary<string, string> parameters)
    {
        string line = "event " + eventToken;
        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                line += " " + parameter.Key + "=" + parameter.Value;
            }
        }
        events.Add(line);
        Debug.Log("Adjust: " + line);
    }

    internal static void Reset()
    {
        events.Clear();
    }
}
