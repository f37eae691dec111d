// Stand-in for the PlayerPrefsX helper (booleans and arrays in PlayerPrefs), stored through
// UnityEngine.PlayerPrefs: a bool as the int 1 or 0, an int array as its numbers joined by commas,
// a string array as "length:text" pieces one after another (so any text survives).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
        return true;
    }

    public static bool GetBool(string name, bool defaultValue) =>
        PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name) == 1 : defaultValue;

    public static bool SetIntArray(string key, int[] intArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", intArray.Select(i => i.ToString(CultureInfo.InvariantCulture))));
        return true;
    }

    /// <summary>An absent key reads as an empty array.</summary>
    public static int[] GetIntArray(string key)
    {
        string s = PlayerPrefs.GetString(key, "");
        if (s.Length == 0) return new int[0];
        return s.Split(',').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
    }

    public static bool SetStringArray(string key, string[] stringArray)
    {
        var sb = new StringBuilder();
        foreach (var s in stringArray)
        {
            string text = s ?? "";
            sb.Append(text.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(text);
        }
        PlayerPrefs.SetString(key, sb.ToString());
        return true;
    }

    /// <summary>An absent key reads as an empty array.</summary>
    public static string[] GetStringArray(string key)
    {
        string s = PlayerPrefs.GetString(key, "");
        var items = new List<string>();
        int i = 0;
        while (i < s.Length)
        {
            int colon = s.IndexOf(':', i);
            int length = int.Parse(s.Substring(i, colon - i), CultureInfo.InvariantCulture);
            items.Add(s.Substring(colon + 1, length));
            i = colon + 1 + length;
        }
        return items.ToArray();
    }
}
