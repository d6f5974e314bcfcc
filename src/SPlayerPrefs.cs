using UnityEngine;

/// <summary>
/// The store of the player's money ("SMoney"), kept through PlayerPrefs as plain values.
/// </summary>
public static class SPlayerPrefs
{
    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
}
