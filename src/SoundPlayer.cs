/*
 * Loads the assets under Resources/Sounds into a static name-keyed dictionary on the first Awake.
 * When UserSettings.SoundEnabled is true, it plays them through this object's AudioSource. A name
 * without an exact match falls back to a random clip whose name contains it. The static PlaySound
 * overloads play through AudioSource.PlayClipAtPoint instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundPlayer : MonoBehaviour 
{
    public static SoundPlayer Instance;
    /// <summary>
    /// Static so the clips survive scene reloads. Later Awake calls only replace Instance.
    /// </summary>
    private static Dictionary<string, AudioClip> sounds;

    [Obsolete("Use UserSettings.SoundEnabled instead")]
    public static bool Enabled { get { return UserSettings.SoundEnabled; } }

    void Awake() 
    {
        Instance = this;
        if (sounds == null) 
        {
            sounds = new Dictionary<string, AudioClip>();
            LoadSounds();
        }
    }

    private void LoadSounds() 
    {
        UnityEngine.Object[] objects = Resources.LoadAll("Sounds");
        foreach (UnityEngine.Object o in objects)
        {
            // Every asset in Sounds must be an AudioClip, because this cast has no type check.
            AudioClip clip = (AudioClip)o;
            // When clip names repeat, the first clip loaded is kept.
            if (!sounds.ContainsKey(clip.name)) 
            {
                sounds.Add(clip.name, clip);
            }
        }
    }

    public void Play(AudioClip clip) 
    {
        if (UserSettings.SoundEnabled) 
        {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }

    public void Play(string name) 
    {
        // If there is neither an exact nor a partial match, the name comes back unchanged and
        // nothing plays.
        if (!sounds.ContainsKey(name))
           name = GetRandomSound(name);

        if (sounds.ContainsKey(name)) 
        {
            Play(sounds[name]);
        }
    }

    public void PlayClick() 
    {
        Play("click");
    }

    [Obsolete("Use SoundPlayer.Instance.Play() instead")]
	public static void PlaySound(string name, Boolean forced, Vector3 point) 
    {
        if (UserSettings.SoundEnabled) 
        {
            try {
                if (!sounds.ContainsKey(name))
                   name = GetRandomSound(name);

                // Always plays at the world origin; neither forced nor point changes this call.
                AudioSource.PlayClipAtPoint(sounds[name], Vector3.zero);
            } catch (KeyNotFoundException ex) 
            {
                // A name that is still missing surfaces as a KeyNotFoundException from the indexer
                // and is only logged.
                Debug.Log("No sound founded: " + name + "\n" + ex.StackTrace); 
            }
        }
	}

    [Obsolete("Use SoundPlayer.Instance.Play() instead")]
	public static void PlaySound(string name, Boolean forced) 
    {
		PlaySound(name, forced, Vector3.zero);
	}

    [Obsolete("Use SoundPlayer.Instance.Play() instead")]
	public static void PlaySound(string name, Vector3 point) 
    {
		PlaySound(name, false, point);
	}

    [Obsolete("Use SoundPlayer.Instance.Play() instead")]
	public static void PlaySound(string name) 
    {
		PlaySound(name, false, Vector3.zero);
	}

	/// <summary>
	/// Returns a random key that contains name as a case-sensitive substring, or name itself when
	/// none does. With click_1 and click_2 loaded, "click" picks either one with equal odds.
	/// </summary>
	private static string GetRandomSound(string name) 
    {
	  	List<string> clipNames = new List<string>();
		foreach (KeyValuePair<string, AudioClip> p in sounds) 
        {
	  		if (p.Key.Contains(name)) 
            {
				clipNames.Add(p.Key);
			}
		}
		if (clipNames.Count == 0)
			return name;
		return clipNames[UnityEngine.Random.Range(0, clipNames.Count)];
	}
}
