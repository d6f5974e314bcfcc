using UnityEngine;

/// <summary>
/// The player's sound and music choices, kept in PlayerPrefs so that they last to the next run. Both
/// are on when nothing is saved.
/// </summary>
public static class UserSettings
{
    public static bool SoundEnabled { get; private set; }

    public static bool MusicEnabled { get; private set; }

    public static void ReadPrefs()
    {
        SoundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
        MusicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
    }

    public static void SetSoundEnabled(bool enabled)
    {
        SoundEnabled = enabled;
        PlayerPrefs.SetInt("SoundEnabled", enabled ? 1 : 0);
    }

    public static void SetMusicEnabled(bool enabled)
    {
        MusicEnabled = enabled;
        PlayerPrefs.SetInt("MusicEnabled", enabled ? 1 : 0);
    }
}
