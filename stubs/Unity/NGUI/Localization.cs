// Stand-in for NGUI: Localization, the text of a key in the current language, read from the language's
// key = value file in the Resources folder ("English" by default). A key without text gives the key itself.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static string current = "English";
    static Dictionary<string, string> texts;

    public static string language
    {
        get { return current; }
        set
        {
            current = value;
            texts = null;
        }
    }

    public static string Get(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            TextAsset file = Resources.Load(current) as TextAsset;
            if (file != null)
            {
                foreach (string line in file.text.Split('\n'))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                    {
                        texts[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
                    }
                }
            }
        }
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
