/*
 * Initializes the Unity Ads SDK once in Start with androidGameId and the inspector's test-mode
 * flag. It logs and skips initialization when the ID is empty, the platform is unsupported or the
 * SDK is already initialized.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsPrefab : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later instance overwrites it.
    /// </summary>
    public static UnityAdsPrefab Instance;

    [SerializeField]
    private string iosGameId;

    [SerializeField]
    private string androidGameId;

    [SerializeField]
    private bool enableTestMode;

    private string gameId;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        gameId = androidGameId;

        // The checks run in order, so an empty ID is reported even on an unsupported platform.
        if (string.IsNullOrEmpty(gameId))
        {
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
        }
        else if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
        }
        else if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is already initialized.");
        }
        else
        {
            Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, enableTestMode ? "enabled" : "disabled"));
            Advertisement.Initialize(gameId, enableTestMode);
        }
    }
}
