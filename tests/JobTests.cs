/*
 * Drives the game through scripted player sessions and checks what each job shows, plays, logs,
 * saves or pays. Each test inherits GameTest's fresh start on the main menu. It then moves on with
 * Do commands, waits measured in game seconds, and direct reads of scene objects by name. Many
 * timing checks come in pairs around a wait, which brackets when an event happens. Money is read
 * through SPlayerPrefs and other settings through PlayerPrefs, and NextRun reloads the settings
 * file to show what persists.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, run from the start as a player would.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void J01_MainMenuPanels()
    {
        // The main menu opens with all five buttons, and settings replace the play button. Escape
        // returns from settings and leaves the volume slider inactive itself, not just hidden by a
        // parent.
        Assert.True(Shown("playButton") && Shown("butGift") && Shown("butShop") && Shown("settingsButton") && Shown("exitButton"));
        Do("OnSettingsButton_Click");
        Assert.True(Shown("backButton") && Shown("lowGrToogle") && Shown("soundEnabledButton"));
        Assert.False(Shown("playButton"));
        Do("key Escape");
        Assert.True(Shown("playButton") && !Engine.Find("volumeScroll").activeSelf);
        // Opening the shop from the reward window closes that window, and Back returns to the main
        // menu rather than to the reward window.
        Do("OnRewartButton_Click");
        Assert.True(Shown("rewardWindow"));
        Do("OnShopButton_Click");
        Assert.True(Shown("shopWindow") && !Shown("rewardWindow") && !Shown("playButton"));
        Do("OnBackButton_Click");
        Assert.True(Shown("playButton") && !Shown("shopWindow"));
        // The exit button is checked through Engine.quit, which GameTest clears before each test.
        Do("OnExitButton_Click");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void J02_SoundAndMusicSettings()
    {
        // 0.5 is the default music volume on a cleared settings file; 0.8 is written directly so
        // the reload can show that the stored value survives.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("musicVolume"));
        PlayerPrefs.SetFloat("musicVolume", 0.8f);
        Do("OnSettingsButton_Click");
        Assert.True(Shown("soundEnabledButton") && Shown("musicEnabledButton") && Shown("volumeScroll"));
        Do("OnSoundEnabledButton_Click", "OnMusicEnabledButton_Click");
        Assert.True(Shown("soundDisabledButton") && Shown("musicDisabledButton"));
        Assert.False(Shown("soundEnabledButton") || Shown("musicEnabledButton") || Shown("volumeScroll"));
        // Disabling both switches hides the volume slider. After NextRun the disabled state and
        // the 0.8 volume are read back from the file, and re-enabling music brings the slider
        // back.
        NextRun();
        Do("OnSettingsButton_Click");
        Assert.True(Shown("soundDisabledButton") && Shown("musicDisabledButton") && !Shown("volumeScroll"));
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("musicVolume"));
        Do("OnMusicDisabledButton_Click");
        Assert.True(Shown("volumeScroll"));
    }

    [Theory]
    [InlineData("OnAccelButton_Click", 0)]
    [InlineData("OnArrowsButton_Click", 1)]
    [InlineData("OnRudderButton_Click", 2)]
    public void J03_StartADrive(string button, int typeControl)
    {
        // Closing the control-type panel hides it without starting a drive, so the play button can
        // open it again.
        Do("OnPlayButtonClick", "CloseSprTypeControl_Click");
        Assert.False(Shown("sprTypeControl"));
        Do("OnPlayButtonClick");
        Assert.True(Shown("sprTypeControl"));
        Quaternion spinner = Engine.Find("LoadingIndicator").transform.rotation;
        // After 0.04 s of loading the bar reads 0.3, the label reads "30.0%" and the loading
        // indicator has turned. 0.06 s later, 0.1 s in total, level 2 is loaded, which is why
        // Route waits 0.1 s.
        Do(button, "wait 0.04");
        // The Accel, Arrows and Rudder buttons store 0, 1 and 2, matching the InlineData rows.
        Assert.Equal(typeControl, PlayerPrefs.GetInt("TypeControl"));
        Assert.True(Shown("loadingTexture") && !Shown("sprTypeControl") && !Shown("playButton"));
        Assert.Equal(0.3f, Get<UIProgressBar>("loadingBar").value, 3);
        Assert.Equal("30.0%", Text("labLoadingPercent"));
        Assert.NotEqual(spinner.eulerAngles, Engine.Find("LoadingIndicator").transform.rotation.eulerAngles);
        Do("wait 0.06");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void J04_RouteSetupAndHud()
    {
        // numberRoute 1 shows "Route #2" and only the second map, and with ChoosenBus 1 the logged
        // ticket price is 40.
        PlayerPrefs.SetInt("numberRoute", 1);
        PlayerPrefs.SetInt("ChoosenBus", 1);
        SPlayerPrefs.SetInt("SMoney", 70);
        Route();
        Assert.Equal("Route #2", Text("labMarsrut"));
        Assert.True(Engine.Find("mapMarshr2").activeSelf);
        Assert.False(Engine.Find("mapMarshr1").activeSelf || Engine.Find("mapMarshr3").activeSelf || Engine.Find("mapMarshr4").activeSelf);
        Assert.Contains("[log] Real ticket price = 40", this.Printed);
        // The earnings label shows the stored money before any stop is served. After the first
        // stop two passengers are counted and the map target moves to z 120 on this route.
        Assert.Equal("70", Text("labZarabValue"));
        ServeStop();
        Assert.Equal("2", Text("labPerevezValue"));
        Assert.Equal(120f, Engine.Find("mapTargetPoint").transform.position.z);
    }

    [Fact]
    public void J05_StopAndDoor()
    {
        Route();
        Do("wait 1.5");
        // Standing at the stop shows the waiting circle first. The door button replaces it
        // somewhere between 1.5 s and 3.1 s, so ServeStop's 3.2 s wait lands just past that
        // window.
        Assert.True(Shown("spriteCircle") && !Shown("butOpenDoor"));
        Do("wait 1.6");
        Assert.True(Shown("butOpenDoor") && Shown("redArrows") && !Shown("spriteCircle"));
        // While the door is open the bus can't be driven and the door button is hidden.
        Do("OpenBusDoor_Click", "wait 0.1");
        RCC_CarControllerV3 car = Get<RCC_CarControllerV3>("bus");
        Animation door = Get<Animation>("bus");
        Assert.False(car.canControl || Shown("butOpenDoor"));
        Assert.Equal("door", door.playing);
        Assert.Contains("[sound] openDoor", this.Printed);
        // Control is still locked 6.9 s after the click and back by 7.1 s, when the door clip runs
        // at speed -1 and plays backward to close; ServeStop's 7.5 s wait covers this.
        Do("wait 6.8");
        Assert.False(car.canControl);
        Do("wait 0.2");
        Assert.True(car.canControl);
        Assert.Equal(-1f, door["door"].speed);
        // The first stop counts two passengers carried but adds no money and spawns no exiting
        // passenger, and each seated passenger is active at one of the BusAI seat positions.
        Assert.Equal(2, Game.sumTransported);
        Assert.Equal(0, Money);
        Assert.Null(Engine.Find("pedikiExit(Clone)"));
        BusAI ai = Get<BusAI>("bus");
        Assert.All(ai.sittingPers, f => Assert.Contains(ai.ptb, seat => seat.position == f.transform.position && f.activeInHierarchy));
        // At the second stop the door button shows without the red arrows, and driving off hides
        // both the button and the circle within 3 s.
        DriveTo(Scenes.stops[1]);
        Do("wait 3.2");
        Assert.True(Shown("butOpenDoor") && !Shown("redArrows"));
        Do("drive 1 0 0", "wait 3");
        Assert.False(Shown("butOpenDoor") || Shown("spriteCircle"));
    }

    [Fact]
    public void J06_FaresNextStopAndSalary()
    {
        // Starting from 2, CheckZP becomes 3 at the first stop. At the second stop the 250 salary
        // is paid and the counter goes back to 0.
        PlayerPrefs.SetInt("CheckZP", 2);
        Route();
        ServeStop();
        Assert.Equal(1, Game.curBusStop);
        Assert.Equal(3, PlayerPrefs.GetInt("CheckZP"));
        Assert.Equal(0, Money);
        // After the first stop, busStop1 has its collider and first waiting passenger active, and
        // both the map target and CarPath point at it.
        GameObject stop = Engine.Find("busStop1");
        Assert.True(stop.GetComponent<Collider>().enabled && stop.transform.FindChild("busPcgr").GetChild(0).gameObject.activeSelf);
        Assert.Equal(new Vector3(3f, 50f, 60f), Engine.Find("mapTargetPoint").transform.position);
        Assert.Equal(stop.transform.position, Get<CarPath>("bus").target);
        DriveTo(Scenes.stops[1]);
        ServeStop();
        Assert.Equal(2, Game.curBusStop);
        // Money after the second stop is 60 plus the 250 salary, 310 in all, and the earnings
        // label matches.
        Assert.Equal(60 + 250, Money);
        Assert.Equal("310", Text("labZarabValue"));
        Assert.True(Shown("sprPlusZP"));
        Assert.Equal("250 $", Text("labZpValue"));
        Assert.Equal(0, PlayerPrefs.GetInt("CheckZP"));
        Do("CloseSprZP_Click");
        Assert.False(Shown("sprPlusZP"));
    }

    [Fact]
    public void J07_PassengersWhoGetOff()
    {
        Route();
        ServeStop();
        DriveTo(Scenes.stops[1]);
        // Opening the door at the second stop spawns the exiting passengers; one is moved onto the
        // bus so the hit can be checked within 0.1 s.
        Do("wait 3.2", "OpenBusDoor_Click", "wait 0.1");
        GameObject walker = Engine.Find("exitPassenger0"), victim = Engine.Find("exitPassenger1");
        Assert.True(walker.activeInHierarchy && victim.activeInHierarchy);
        Assert.DoesNotContain("[sound] hit", this.Printed);
        victim.transform.position = Bus.position;
        Do("wait 0.1");
        // A passenger struck by the bus gets the Death flag and the hit sound. The other walks to
        // nearWP1 and ends within 1 unit, since a sqrMagnitude of 1 is a distance of 1, then idles
        // with a typeIdle of 1 to 3.
        Assert.True(victim.GetComponent<Animator>().GetBool("Death"));
        Assert.Contains("[sound] hit", this.Printed);
        Do("wait 11");
        Assert.True((walker.transform.position - Engine.Find("nearWP1").transform.position).sqrMagnitude <= 1f);
        Assert.InRange(walker.GetComponent<Animator>().GetInteger("typeIdle"), 1, 3);
        Assert.False(walker.GetComponent<Animator>().GetBool("Death"));
        // Both passengers are destroyed within 15 s of leaving. A destroyed object converts to
        // false, so the or-expression is false only when both are gone.
        Do("wait 4");
        Assert.False(walker || victim);
    }

    [Fact]
    public void J08_RedLightFine()
    {
        // The fine shows while the bus runs the red light, mid-fade with its alpha strictly
        // between 0 and 1, but money stays at 100 until the panel closes; then 25 is taken,
        // leaving 75.
        SPlayerPrefs.SetInt("SMoney", 100);
        Route();
        Do("drive 1 0 0", "wait 11");
        Assert.True(Shown("sprShtrafi"));
        Assert.Equal("Red-light running:", Text("labTypeShtraf"));
        Assert.Equal("-25$", Text("labShtrafValue"));
        Assert.InRange(Get<UISprite>("uisprShtrafi").color.a, 0.01f, 0.99f);
        Assert.Equal(100, Money);
        Do("wait 15.5");
        Assert.False(Shown("sprShtrafi"));
        Assert.Equal(75, Money);
        Assert.Equal("75", Text("labZarabValue"));
    }

    [Fact]
    public void J09_RewardedVideos()
    {
        // Watching the fuel video pauses the game at time scale 0 and shows the full-tank reward.
        SPlayerPrefs.SetInt("SMoney", 10);
        Route();
        Do("ButGasPlus_Click");
        Assert.True(Shown("sprGasolinePlus"));
        Do("GasolinePlusWatchVideo_Click");
        Assert.Contains("[ad] Unity Ads video shown", this.Printed);
        Assert.True(Shown("sprGiveFullBak") && !Shown("sprGasolinePlus") && Game.clickingToWatch);
        Assert.True(Time.timeScale == 0f && Shown("playBackButton"));
        Do("GiveFullBakOK_Click", "OnPlayBackButton_Click");
        // A skipped repair video grants nothing and leaves the watch flag unset.
        Advertisement.result = ShowResult.Skipped;
        Do("ButRemontPlus_Click", "RemontPlusWatchVideo_Click");
        Assert.False(Shown("sprFullRemont") || Shown("sprRemontPlus") || Game.clickingToWatch1);
        Do("OnPlayBackButton_Click");
        // With Unity Ads not initialized, the salary video goes to the Google rewarded video. The
        // reward arrives only after resuming plus 0.1 s and is a quarter salary with integer
        // division: 250 / 4 is 62, giving 72.
        Advertisement.isInitialized = false;
        Do("ZpPlusWatchVideo_Click");
        Assert.Contains("[ad] Google rewarded video shown", this.Printed);
        Assert.Equal(10, Money);
        Do("OnPlayBackButton_Click", "wait 0.1");
        Assert.Equal(10 + 250 / 4, Money);
    }

    [Fact]
    public void J10_NavigationArrow()
    {
        Route();
        ServeStop();
        // The navigation path is just two corners, the bus and the next stop, and the arrow faces
        // the second corner within 1 degree.
        Vector3[] path = Get<CarPath>("bus").linePositions;
        Assert.Equal(new[] { Bus.position, Engine.Find("busStop1").transform.position }, path);
        Transform arrow = Engine.Find("arrow").transform;
        Assert.InRange(Vector3.Angle(arrow.forward, path[1] - arrow.position), 0f, 1f);
    }

    [Fact]
    public void J11_InGameMenu()
    {
        SPlayerPrefs.SetInt("SMoney", 42);
        Route();
        Do("OnPauseButton_Click");
        // Pausing stops time and audio and sets saveRaschodniki, and the menu shows the stored
        // money of 42.
        Assert.True(Time.timeScale == 0f && AudioListener.pause && Game.saveRaschodniki);
        Assert.True(Shown("menuButton") && Shown("playBackButton") && !Shown("pauseButton"));
        Assert.Equal("42", Text("labMoney"));
        Do("OnPlayBackButton_Click");
        Assert.True(Time.timeScale == 1f && !AudioListener.pause && Shown("pauseButton"));
        // Winning slows time to 0.5 and losing slows it to 0.2, replacing the win label with the
        // loss label.
        Do("OnWon");
        Assert.True(Time.timeScale == 0.5f && Shown("winLabel"));
        Do("OnLost");
        Assert.True(Time.timeScale == 0.2f && Shown("lossLabel") && !Shown("winLabel"));
        // Restart and the shop both reload level 2 with a new BusController, compared by
        // reference, and restart brings time back to 1; the menu button loads level 1 with the
        // play button.
        BusController before = Game;
        Do("OnRestartButton_Click", "wait 0.1");
        Assert.True(Application.loadedLevel == 2 && Game != before && Time.timeScale == 1f);
        before = Game;
        Do("OnShopButton_Click", "wait 0.02");
        Assert.True(Application.loadedLevel == 2 && Game != before);
        Do("OnMenuButton_Click", "wait 0.02");
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Shown("playButton"));
    }

    [Fact]
    public void J12_Traffic()
    {
        Route();
        // Each of the two spawn points starts with one traffic car, and the pool starts empty.
        Transform pool = Engine.Find("TrafficPool").transform, spawn0 = Engine.Find("spawn0").transform;
        Assert.Equal(0, pool.childCount);
        Assert.Equal(1, spawn0.childCount);
        Assert.Equal(1, Engine.Find("spawn1").transform.childCount);
        RCC_CarControllerV3 car = spawn0.GetChild(0).GetComponent<RCC_CarControllerV3>();
        // The first car stops at the light, braking fully between z 55 and 65. It is still
        // standing at 8 s and moves on by 10.5 s.
        Do("wait 5");
        Assert.True(car.speed == 0f && car.brakeInput == 1f && car.gasInput == 0f);
        Assert.InRange(car.transform.position.z, 55f, 65f);
        Do("wait 3");
        Assert.Equal(0f, car.speed);
        Do("wait 2.5");
        Assert.True(car.speed > 0f);
        // Once the bus has driven on for 12 s, both cars are back in the pool, inactive and named
        // trafficCar.
        Do("drive 1 0 0", "wait 12");
        Assert.Equal(2, pool.childCount);
        Assert.All(new[] { pool.GetChild(0), pool.GetChild(1) }, c => Assert.False(c.gameObject.activeSelf || c.name != "trafficCar"));
    }

    [Fact]
    public void J13_Sounds()
    {
        Route();
        // "Play hi" asks for a partial name and still plays a hit sound. Once sounds are disabled
        // the output is cleared, so earlier lines can't satisfy the final check.
        Do("PlayClick", "Play hi");
        Assert.Contains("[sound] click", this.Printed);
        Assert.Contains("[sound] hit", this.Printed);
        UserSettings.SetSoundEnabled(false);
        this.output.GetStringBuilder().Clear();
        Do("PlayClick", "Play hit");
        Assert.DoesNotContain("[sound]", this.Printed);
    }

    [Fact]
    public void J14_AdsStartUp()
    {
        // Ads initialize on the first route. A restart logs that they are already initialized, and
        // an unsupported platform logs a warning. A second UnityAdsPrefab with no game ID logs an
        // error on its next frame.
        Route();
        Assert.Contains("[log] Initialize Unity Ads using Game ID 1234567 with Test Mode enabled.", this.Printed);
        Assert.True(Advertisement.isInitialized);
        Do("OnRestartButton_Click", "wait 0.1");
        Assert.Contains("[log] Unity Ads is already initialized.", this.Printed);
        Advertisement.isSupported = false;
        Do("OnRestartButton_Click", "wait 0.1");
        Assert.Contains("[warning] Unable to initialize Unity Ads. Platform not supported.", this.Printed);
        new GameObject("other ads").AddComponent<UnityAdsPrefab>();
        Engine.Frame();
        Assert.Contains("[error] Failed to initialize Unity Ads. Game ID is null or empty.", this.Printed);
    }

    [Fact]
    public void J15_CameraShake()
    {
        Route();
        Transform cam = Engine.Find("camera").transform;
        // Rotate starts a shake and a vibration. Tilt is the camera's x euler angle folded into
        // -180..180, so 358 becomes -2, and max = -Min(-max, -tilt) keeps the larger of max and
        // tilt.
        Do("Rotate");
        Assert.Contains("[vibrate]", this.Printed);
        float min = 0f, max = 0f, tilt = 0f;
        for (int i = 0; i < 900; i++)
        {
            Engine.Frame();
            float x = cam.rotation.eulerAngles.x;
            tilt = x > 180f ? x - 360f : x;
            min = Mathf.Min(min, tilt);
            max = -Mathf.Min(-max, -tilt);
        }
        // Over 900 frames the shake must swing beyond 2 degrees both ways and end within 0.05 of
        // level; one more second leaves the rotation unchanged, so the shake has stopped.
        Assert.True(min < -2f && max > 2f);
        Assert.InRange(tilt, -0.05f, 0.05f);
        Do("wait 1");
        Assert.Equal(cam.rotation.eulerAngles, Quaternion.Euler(tilt, 0f, 0f).eulerAngles);
    }

    [Fact]
    public void J16_ButtonPress()
    {
        // Pressing scales the button to 0.9 on x and y, and releasing restores it.
        Transform play = Engine.Find("playButton").transform;
        Do("OnPress");
        Assert.Equal(new Vector3(0.9f, 0.9f, 1f), play.localScale);
        Do("OnRelease");
        Assert.Equal(Vector3.one, play.localScale);
    }

    [Fact]
    public void J17_WidgetAspect()
    {
        // The logo keeps its height-based aspect in landscape and switches to Free one frame after
        // a portrait resolution is set.
        UIWidget logo = Get<UIWidget>("logo");
        Assert.Equal(UIWidget.AspectRatioSource.BasedOnHeight, logo.keepAspectRatio);
        Screen.SetResolution(720, 1280, true);
        Engine.Frame();
        Assert.Equal(UIWidget.AspectRatioSource.Free, logo.keepAspectRatio);
    }

    [Fact]
    public void J18_Spinners()
    {
        Route();
        // The sign turns 90 degrees in 1 s about its renderer's bounds centre, so the centre stays
        // put while the pivot moves; with the game paused it doesn't turn.
        Transform sign = Engine.Find("sign").transform;
        Vector3 centre = sign.GetComponent<Renderer>().bounds.center, pivot = sign.position;
        float angle = sign.rotation.eulerAngles.y;
        Do("wait 1");
        Assert.Equal(angle + 90f, sign.rotation.eulerAngles.y, 1);
        Assert.Equal(centre, sign.GetComponent<Renderer>().bounds.center);
        Assert.NotEqual(pivot, sign.position);
        Quaternion turned = sign.rotation;
        Do("OnPauseButton_Click", "wait 1");
        Assert.Equal(turned.eulerAngles, sign.rotation.eulerAngles);
    }

    [Fact]
    public void J19_Water()
    {
        Route();
        // Over 0.2 s the texture offset grows by 0.01 on x and 0.02 on y.
        Material water = Get<Renderer>("water").material;
        Vector2 start = water.mainTextureOffset;
        Do("wait 0.2");
        Assert.Equal(start.x + 0.01f, water.mainTextureOffset.x, 5);
        Assert.Equal(start.y + 0.02f, water.mainTextureOffset.y, 5);
    }

    [Fact]
    public void J20_MinimapFollow()
    {
        Route();
        // The minimap camera follows the bus on x and y to within rounding at zero decimal places
        // and keeps z at -10.
        Do("drive 1 0 0.5", "wait 2", "drive 0 1 0", "wait 3");
        Transform minimap = Engine.Find("minimapCamera").transform;
        Assert.Equal(Bus.position.x, minimap.position.x, 0);
        Assert.Equal(Bus.position.y, minimap.position.y, 0);
        Assert.Equal(-10f, minimap.position.z);
    }

    [Fact]
    public void J21_TimedRemoval()
    {
        Route();
        // The effect object is still there at 2.8 s and removed by 3.1 s.
        Do("wait 2.8");
        Assert.NotNull(GameObject.Find("effect"));
        Do("wait 0.3");
        Assert.Null(GameObject.Find("effect"));
    }

    [Theory]
    [InlineData(10)]
    [InlineData(5)]
    public void J22_ArcPreview(int count)
    {
        // The scene builder is wrapped so each level load gets this sphere count after
        // Scenes.Build; scenes without an arc are skipped by the null checks.
        Engine.SceneBuilder = level =>
        {
            Scenes.Build(level);
            SplineMove scene = Engine.Find("arc")?.GetComponent<SplineMove>();
            if (scene)
            {
                scene.SpheresCount = count;
            }
        };
        Route();
        SplineMove arc = Get<SplineMove>("arc");
        // The private spheres array is read by reflection. Sphere i sits at GetPoint(i / count),
        // so with count 5 the spheres mark t 0, 0.2, 0.4, 0.6 and 0.8, and the curve's end gets
        // none.
        GameObject[] spheres = (GameObject[])typeof(SplineMove).GetField("spheres", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(arc);
        System.Action onArc = () => Assert.All(spheres.Select((s, i) => s.transform.position - arc.curve.GetPoint(i / (float)count)), d => Assert.True(d.magnitude < 0.01f));
        Assert.Equal(count, spheres.Length);
        onArc();
        Do("HidePreview", "ShowPreview");
        onArc();
        // After driving, the curve ends at the bus, and its middle point b sits above the midpoint
        // of a and c by half their distance; hiding parks every sphere at -9999 on each axis.
        Do("drive 1 0 0", "wait 1");
        Assert.Equal(Bus.position, arc.curve.c);
        Vector3 middle = (arc.curve.a + arc.curve.c) / 2f;
        Assert.Equal(middle + Vector3.up * (arc.curve.c - arc.curve.a).magnitude / 2f, arc.curve.b);
        onArc();
        Do("HidePreview");
        Assert.All(spheres, s => Assert.Equal(new Vector3(-9999f, -9999f, -9999f), s.transform.position));
    }
}
