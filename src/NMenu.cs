/*
 * Runs the main menu as a singleton state machine. Assigning state resets Time.timeScale to 1 and
 * calls a Show method, which hides the managed objects through DisableAllControls and then enables
 * its own set. The play button opens the control-type panel. Each of that panel's three buttons
 * stores a TypeControl preference, switches to Loading, and starts a coroutine. The coroutine
 * loads scene 2 asynchronously while updating the progress bar and percent label. The settings
 * screen mirrors the UserSettings sound and music flags with paired enabled and disabled buttons,
 * and Awake seeds a default music volume on first launch.
 */
using System.Collections;
using UnityEngine;

public class NMenu : MonoBehaviour
{
    /// <summary>
    /// Shown only by ShowLoading and hidden in Start. DisableAllControls never changes it.
    /// </summary>
    public GameObject loadingTexture;
    private bool flag = false;


    public enum NMenuState
    {
        Normal,
        Settings,
        RewardWindow,
        ShopWindow,
        Loading
    }

    public static NMenu Instance = null;

    /// <summary>
    /// Raw value behind state. Writing it directly skips the time scale reset and the UI rebuild.
    /// </summary>
    private NMenu.NMenuState st;
    public GameObject playButton;

    public GameObject exitButton;
    public GameObject backButton;

    public GameObject butGift;

    public GameObject lowGrToogle;
    public GameObject lowLabel;
    public GameObject typeCM;
    public GameObject valueCM;

    public GameObject settingsButton;
    public GameObject soundEnabledButton;
    public GameObject musicEnabledButton;
    public GameObject soundDisabledButton;
    public GameObject musicDisabledButton;
    public GameObject volumeScroll;

    public GameObject rewardWindow;

    public GameObject butShop;

    public GameObject shopWindow;

    public GameObject LoadingLabel;

    public GameObject LoadingIndicator;

    public UIProgressBar loadingBar;

    public UILabel labLoadingPercent;

    public GameObject sprTypeControl;

    public NMenu.NMenuState State
    {
        get
        {
            return this.state;
        }
    }

    private NMenu.NMenuState state
    {
        get
        {
            return this.st;
        }
        set
        {
            // Every assignment resets time scale and rebuilds the visible controls, including
            // re-entering the current state.
            Time.timeScale = 1f;
            st = value;

            switch (this.st)
            {
                case NMenu.NMenuState.Normal:
                    this.ShowNormal();
                    break;
                case NMenu.NMenuState.Settings:
                    this.ShowSettings();
                    break;
                case NMenu.NMenuState.RewardWindow:
                    this.ShowRewardWindow();
                    break;
                case NMenu.NMenuState.ShopWindow:
                    this.ShowShopWindow();
                    break;
                case NMenu.NMenuState.Loading:
                    this.ShowLoading();
                    break;
            }
        }
    }

    private void Awake()
    {
        // A value of -1 asks Unity for the platform's default frame rate.
        Application.targetFrameRate = -1;
        Screen.orientation = ScreenOrientation.Landscape;

        // Unity's == null also matches a destroyed object, so the menu in a freshly loaded scene
        // takes over the singleton.
        if (NMenu.Instance == null)
        {
            NMenu.Instance = this;
        }
        else
        {
            // Only this component is destroyed. The first-start check below still runs for the
            // duplicate.
            UnityEngine.Object.Destroy(this);
        }

        // GetInt returns 0 for a missing key, so a fresh install gets musicVolume 0.5 and
        // firstStart = 1. Later launches then skip this block.
        int firstStart = PlayerPrefs.GetInt("firstStart");

        if (firstStart != 1)
        {
            PlayerPrefs.SetFloat("musicVolume", 0.5f);
            PlayerPrefs.SetInt("firstStart", 1);
        }
    }

    private void Start()
    {
        // Loads saved settings before the first state change, so the settings screen later reads
        // stored SoundEnabled and MusicEnabled values.
        UserSettings.ReadPrefs();
        this.state = NMenu.NMenuState.Normal;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Hidden explicitly because DisableAllControls leaves loadingTexture alone.
        loadingTexture.SetActive(false);
    }

    private void Update()
    {
        this.CheckEscape();
    }

    private void CheckEscape()
    {
        // Escape quits from Normal except on iPhone, returns from Settings to Normal, and does
        // nothing in the reward, shop and loading states.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (this.state == NMenu.NMenuState.Normal)
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    Application.Quit();
                }
            }
            else if (state == NMenu.NMenuState.Settings)
            {
                this.state = NMenu.NMenuState.Normal;
            }
        }
    }

    private void ShowNormal()
    {
        this.DisableAllControls();
        this.playButton.SetActive(true);
        this.butGift.SetActive(true);
        this.butShop.SetActive(true);
        this.settingsButton.SetActive(true);
        this.exitButton.SetActive(true);
    }

    private void ShowSettings()
    {
        this.DisableAllControls();
        this.backButton.SetActive(true);
        this.lowGrToogle.SetActive(true);
        this.lowLabel.SetActive(true);
        this.typeCM.SetActive(true);
        this.valueCM.SetActive(true);
        this.butGift.SetActive(false);
        // The sound and music toggles are not in the fixed list above. Their visibility follows
        // the current UserSettings values.
        this.SwitchSoundButton();
        this.SwitchMusicButton();
    }

    private void ShowLoading()
    {
        this.DisableAllControls();
        loadingTexture.SetActive(true);
    }

    private void ShowRewardWindow()
    {
        this.DisableAllControls();
        this.rewardWindow.SetActive(true);
    }

    private void ShowShopWindow()
    {
        this.DisableAllControls();
        this.shopWindow.SetActive(true);
    }

    private void SwitchSoundButton()
    {
        this.soundEnabledButton.SetActive(UserSettings.SoundEnabled);
        this.soundDisabledButton.SetActive(!UserSettings.SoundEnabled);
    }

    private void SwitchMusicButton()
    {
        this.musicEnabledButton.SetActive(UserSettings.MusicEnabled);
        // The volume slider appears only while music is enabled.
        this.volumeScroll.SetActive(UserSettings.MusicEnabled);
        this.musicDisabledButton.SetActive(!UserSettings.MusicEnabled);
    }

    /// <summary>
    /// Hides the menu's buttons, windows and panels. loadingTexture, LoadingIndicator, loadingBar
    /// and labLoadingPercent are left as they are.
    /// </summary>
    private void DisableAllControls()
    {
        this.playButton.SetActive(false);
        this.exitButton.SetActive(false);
        this.backButton.SetActive(false);
        this.lowGrToogle.SetActive(false);
        this.lowLabel.SetActive(false);
        this.typeCM.SetActive(false);
        this.valueCM.SetActive(false);
        this.settingsButton.SetActive(false);
        this.soundEnabledButton.SetActive(false);
        this.musicEnabledButton.SetActive(false);
        this.soundDisabledButton.SetActive(false);
        this.musicDisabledButton.SetActive(false);
        this.volumeScroll.SetActive(false);
        rewardWindow.SetActive(false);
        butGift.SetActive(false);
        butShop.SetActive(false);
        shopWindow.SetActive(false);
        LoadingLabel.SetActive(false);
        sprTypeControl.SetActive(false);
    }

    /// <summary>
    /// Loads scene 2 asynchronously. Each frame the bar takes async.progress (0 to 1) and the label
    /// shows it as a percentage with one decimal in the current culture's format, so 0.45 becomes
    /// 45.0 followed by %.
    /// </summary>
    private IEnumerator LoadNewLevel()
    {
        AsyncOperation async = Application.LoadLevelAsync(2);


        while (!async.isDone)
        {
            loadingBar.value = async.progress;
            labLoadingPercent.text = (async.progress * 100f).ToString("N1") + "%";
            yield return null;
        }
    }

    /// <summary>
    /// Only opens the control-type panel. The level starts from one of the Accel, Rudder or Arrows
    /// buttons.
    /// </summary>
    public void OnPlayButtonClick()
    {
        sprTypeControl.SetActive(true);
    }

    public void CloseSprTypeControl_Click()
    {
        sprTypeControl.SetActive(false);
    }

    /// <summary>
    /// Accel, Arrows and Rudder store TypeControl 0, 1 and 2 in that order. Entering Loading before
    /// starting the coroutine hides the menu and shows loadingTexture during the load.
    /// </summary>
    public void OnAccelButton_Click()
    {
        PlayerPrefs.SetInt("TypeControl", 0);
        this.state = NMenu.NMenuState.Loading;
        StartCoroutine(LoadNewLevel());
    }

    public void OnRudderButton_Click()
    {
        PlayerPrefs.SetInt("TypeControl", 2);
        this.state = NMenu.NMenuState.Loading;
        StartCoroutine(LoadNewLevel());
    }

    public void OnArrowsButton_Click()
    {
        PlayerPrefs.SetInt("TypeControl", 1);
        this.state = NMenu.NMenuState.Loading;
        StartCoroutine(LoadNewLevel());
    }

    public void OnSettingsButton_Click()
    {
        this.state = NMenu.NMenuState.Settings;
    }

    public void OnExitButton_Click()
    {
        Application.Quit();
    }

    public void OnBackButton_Click()
    {
        this.state = NMenu.NMenuState.Normal;
    }

    /// <summary>
    /// The enabled button turns the setting off and the disabled button turns it on. The Switch
    /// method then swaps which button of the pair is visible.
    /// </summary>
    public void OnSoundEnabledButton_Click()
    {
        UserSettings.SetSoundEnabled(false);
        this.SwitchSoundButton();
    }

    public void OnMusicEnabledButton_Click()
    {
        UserSettings.SetMusicEnabled(false);
        this.SwitchMusicButton();
    }

    public void OnSoundDisabledButton_Click()
    {
        UserSettings.SetSoundEnabled(true);
        this.SwitchSoundButton();
    }

    public void OnMusicDisabledButton_Click()
    {
        UserSettings.SetMusicEnabled(true);
        this.SwitchMusicButton();
    }

    /// <summary>
    /// Opens the reward window alone; every other managed control is hidden.
    /// </summary>
    public void OnRewartButton_Click()
    {
        this.state = NMenu.NMenuState.RewardWindow;
    }

    public void OnShopButton_Click()
    {
        this.state = NMenu.NMenuState.ShopWindow;
    }
}
