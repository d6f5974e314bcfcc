using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh from the start's main menu, with its own settings file.</summary>
public abstract class GameTest
{
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        System.Console.SetOut(this.output);
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "bus-route-tests.prefs");
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        AudioListener.pause = false;
        Engine.quit = false;
        Advertisement.isInitialized = false;
        Advertisement.isSupported = true;
        Advertisement.result = ShowResult.Finished;
        Screen.SetResolution(1280, 720, true);
        Engine.SceneBuilder = Scenes.Build;
        Engine.Open(0);
    }

    protected string Printed { get { return this.output.ToString(); } }
    protected static BusController Game { get { return BusController.Instance; } }
    protected static Transform Bus { get { return Engine.Find("bus").transform; } }
    protected static int Money { get { return SPlayerPrefs.GetInt("SMoney"); } }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            Program.Command(c);
        }
    }

    protected static bool Shown(string name) { return Engine.Find(name).activeInHierarchy; }
    protected static T Get<T>(string name) { return Engine.Find(name).GetComponent<T>(); }
    protected static string Text(string name) { return Get<UILabel>(name).text; }

    /// <summary>Settings are read again from their file, as by the next run of the game.</summary>
    protected static void NextRun()
    {
        string kept = PlayerPrefs.path;
        PlayerPrefs.path = kept + ".none";
        PlayerPrefs.GetInt("");
        PlayerPrefs.path = kept;
        Engine.Open(0);
    }

    /// <summary>From the main menu to the route scene.</summary>
    protected static void Route() { Do("OnPlayButtonClick", "OnAccelButton_Click", "wait 0.1"); }

    /// <summary>Stands at the stop till the door button shows, opens the door and waits till it closes.</summary>
    protected static void ServeStop() { Do("wait 3.2", "OpenBusDoor_Click", "wait 7.5"); }

    /// <summary>Drives down the road and brakes to stand at the stop at z.</summary>
    protected static void DriveTo(float z)
    {
        Do("drive 1 0 0");
        while (Bus.position.z < z - 13f)
        {
            Engine.Frame();
        }
        Do("drive 0 1 0", "wait 1.5");
    }
}
