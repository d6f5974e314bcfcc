/*
 * Runs the in-game menu as a singleton state machine. Assigning the private state property sets
 * Time.timeScale and calls the matching Show method. Each Show method first hides the managed
 * objects through DisableAllControls and then enables its own set. Pause is reached through Escape
 * or the pause button, Normal returns through the play-back button, and OnWon and OnLost are the
 * entry points for the end screens. The menu and shop buttons, and Escape outside Normal, restore
 * audio and time scale before loading scene 1, 2 or 0. Restart unpauses audio and reloads the
 * current scene.
 */
using System.Collections;
using UnityEngine;

public class NGameMenu : MonoBehaviour
{
    public enum NGameMenuState
    {
        Normal,
        Pause,
        Win,
        Loss,
        Loading
    }

    /// <summary>
    /// Assigned in Awake. The first live instance keeps it, and later duplicates remove their own
    /// component.
    /// </summary>
    public static NGameMenu Instance = null;

    /// <summary>
    /// Raw value behind state. Writing it directly would skip the time scale and UI changes made in
    /// the state setter.
    /// </summary>
    private NGameMenu.NGameMenuState st;

    public GameObject pauseButton;
    public GameObject menuButton;
    public GameObject shopButton;
    public GameObject restartButton;
    public GameObject playBackButton;

    public GameObject loadingLabel;
    public GameObject winLabel;
    public GameObject lossLabel;
    public GameObject CarControls;
    public GameObject fon;
    public GameObject sprMoney;
    public GameObject objlabMoney;


    public UILabel labMoney;

    public GameObject arrowCamObject;

    public float winTimeScale; 
    public float lossTimeScale; 

    public NGameMenu.NGameMenuState State
    {
        get
        {
            return this.state;
        }
    }

    /// <summary>
    /// Normal runs time at 1, Pause freezes it at 0, and Win and Loss use the inspector values
    /// winTimeScale and lossTimeScale. Loading has no case, so setting it would only store the
    /// value.
    /// </summary>
    private NGameMenu.NGameMenuState state
    {
        get
        {
            return this.st;
        }
        set
        {
            this.st = value;
            switch (this.st)
            {
                case NGameMenu.NGameMenuState.Normal:
                    Time.timeScale = 1f;
                    this.ShowNormal();
                    break;
                case NGameMenu.NGameMenuState.Pause:
                    Time.timeScale = 0f;
                    this.ShowPause();
                    break;
                case NGameMenu.NGameMenuState.Win:
                    Time.timeScale = winTimeScale;
                    this.ShowWin();
                    break;
                case NGameMenu.NGameMenuState.Loss:
                    Time.timeScale = lossTimeScale;
                    this.ShowLoss();
                    break;
            }
        }
    }

    private int level;

    private void Awake()
    {
        // Unity's bool conversion treats a destroyed object as false, so an Instance left over
        // from an unloaded scene is replaced here.
        if (!NGameMenu.Instance)
        {
            NGameMenu.Instance = this;
        }
        else
        {
            // Removes only this component; the GameObject and its other components stay.
            UnityEngine.Object.Destroy(this);
        }
    }

    private void Start()
    {
        // Keeps the screen on during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Entering Normal at scene start sets Time.timeScale to 1, shows the driving controls and
        // unpauses audio.
        this.state = NGameMenu.NGameMenuState.Normal;
    }

    private void Update()
    {
        this.CheckEscape();
    }

    private void CheckEscape()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape pauses only from Normal. From any other state it leaves for scene 0 instead
            // of resuming.
            if (this.state == NGameMenu.NGameMenuState.Normal)
            {
                this.state = NGameMenu.NGameMenuState.Pause;
            }
            else
            {
                // Audio pause and time scale are global and carry over into the next scene, so
                // both are reset before loading.
                AudioListener.pause = false;
                Time.timeScale = 1f;
                this.ShowLoading();
                this.level = 0;
                Application.LoadLevel(this.level);
            }
        }
    }

    private void ShowNormal()
    {
        this.DisableAllControls();
        this.pauseButton.SetActive(true);
        this.CarControls.SetActive(true);
        AudioListener.pause = false;
        arrowCamObject.SetActive(true);
    }

    private void ShowPause()
    {
        this.DisableAllControls();
        this.menuButton.SetActive(true);
        this.shopButton.SetActive(true);
        this.restartButton.SetActive(true);
        this.playBackButton.SetActive(true);

        // Reads the current total from MoneyLabelControl.Instance each time the pause screen
        // opens, so that singleton must exist by then.
        this.labMoney.text = MoneyLabelControl.Instance.curMoney.ToString();

        this.fon.SetActive(true);
        this.sprMoney.SetActive(true);
        this.objlabMoney.SetActive(true);
        // Silences every AudioSource while paused. ShowNormal clears this when play resumes.
        AudioListener.pause = true;
        arrowCamObject.SetActive(false);
    }

    private void ShowWin()
    {
        this.DisableAllControls();
        AudioListener.pause = true;
        this.menuButton.SetActive(true);
        this.shopButton.SetActive(true);
        this.restartButton.SetActive(true);
        this.winLabel.SetActive(true);
    }

    private void ShowLoss()
    {
        this.DisableAllControls();
        AudioListener.pause = true;
        this.menuButton.SetActive(true);
        this.shopButton.SetActive(true);
        this.restartButton.SetActive(true);
        this.lossLabel.SetActive(true);
    }

    private void ShowLoading()
    {
        this.DisableAllControls();
    }

    /// <summary>
    /// Does not touch arrowCamObject. Only ShowNormal and ShowPause toggle it, so Win, Loss and
    /// Loading leave it as it was.
    /// </summary>
    private void DisableAllControls()
    {
        this.pauseButton.SetActive(false);
        this.menuButton.SetActive(false);
        this.shopButton.SetActive(false);
        this.restartButton.SetActive(false);
        this.playBackButton.SetActive(false);
        this.winLabel.SetActive(false);
        this.lossLabel.SetActive(false);
        CarControls.SetActive(false);
        fon.SetActive(false);
        sprMoney.SetActive(false);
        objlabMoney.SetActive(false);
    }

    /// <summary>
    /// Loads scene this.level asynchronously, yielding one frame at a time until the operation
    /// reports done, so level must be set first.
    /// </summary>
    private IEnumerator LoadNewLevel()
    {
        AsyncOperation async = Application.LoadLevelAsync(this.level);
        while (!async.isDone)
        {
            yield return null;
        }
    }

    public void OnPauseButton_Click()
    {
        this.state = NGameMenu.NGameMenuState.Pause;

        // Saves the bus fuel level and crash mesh only when a BusController instance is present in
        // the scene.
        if (BusController.Instance)
        {
            BusController.Instance.SaveLFuelLevelAndCrashMesh();
        }
    }

    public void OnMenuButton_Click()
    {
        AudioListener.pause = false;
        Time.timeScale = 1f;
        this.ShowLoading();
        this.level = 1;
        Application.LoadLevel(this.level);
    }

    public void OnShopButton_Click()
    {
        AudioListener.pause = false;
        Time.timeScale = 1f;
        this.ShowLoading();
        this.level = 2;
        Application.LoadLevel(this.level);
    }

    /// <summary>
    /// Reloads the currently loaded scene index. It resets audio pause but does not set
    /// Time.timeScale here.
    /// </summary>
    public void OnRestartButton_Click()
    {
        AudioListener.pause = false;
        this.ShowLoading();
        this.level = Application.loadedLevel;
        Application.LoadLevel(this.level);
    }

    public void OnPlayBackButton_Click()
    {
        this.state = NGameMenu.NGameMenuState.Normal;
    }

    /// <summary>
    /// Enters Win, which applies winTimeScale, pauses audio and shows the win label with the menu,
    /// shop and restart buttons.
    /// </summary>
    public void OnWon()
    {
        this.state = NGameMenu.NGameMenuState.Win;
    }

    public void OnLost()
    {
        this.state = NGameMenu.NGameMenuState.Loss;
    }
}
