using UnityEngine;

/// <summary>
/// Saved player values (the day counter, tutorial flags), written to PlayerPrefs at once.
/// </summary>
public static class PlayerUtils
{
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
