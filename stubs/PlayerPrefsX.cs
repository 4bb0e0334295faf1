// Stand-in for PlayerPrefsX: bool arrays kept in PlayerPrefs as a string of 0s and 1s.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        string stored = PlayerPrefs.GetString(key, null);
        return stored == null ? Enumerable.Repeat(defaultValue, defaultSize).ToArray() : stored.Select(c => c == '1').ToArray();
    }

    public static void SetBoolArray(string key, bool[] boolArray)
        => PlayerPrefs.SetString(key, new string(boolArray.Select(b => b ? '1' : '0').ToArray()));
}
