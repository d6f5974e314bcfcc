using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scenes laid out in code, as the editor's scenes would hold them: build indexes 0 and 1
/// are the main menu, every other index is the route scene. The road runs along +z at x = 0, with
/// the stops on its right; the traffic loop lies to its left.
/// </summary>
public static class Scenes
{
    /// <summary>The running scene's UI root: every widget stands under it.</summary>
    public static GameObject ui;

    /// <summary>The stops' z along the road.</summary>
    public static readonly float[] stops = { 0f, 60f, 120f };

    public static void Build(int level)
    {
        ui = Make("UI Root");
        if (level <= 1)
        {
            Menu();
        }
        else
        {
            Route();
        }
    }

    private static void Menu()
    {
        NMenu menu = Make("Menu").AddComponent<NMenu>();
        menu.loadingTexture = Make("loadingTexture", ui);
        menu.LoadingIndicator = Make("LoadingIndicator", menu.loadingTexture);
        menu.LoadingIndicator.AddComponent<LoadingIndicator>().speed = 180f;
        menu.loadingBar = Make("loadingBar", menu.loadingTexture).AddComponent<UIProgressBar>();
        menu.labLoadingPercent = Make("labLoadingPercent", menu.loadingTexture).AddComponent<UILabel>();
        Wire(menu);
        Nest(new[] { new[] { "musicEnabledButton", "volumeScroll" } });
        menu.playButton.AddComponent<ButtonEventControl>().pressedScale = new Vector3(0.9f, 0.9f, 1f);
        UIWidget logo = Make("logo", ui).AddComponent<UIWidget>();
        logo.gameObject.AddComponent<SmartBasedOn>().targetWidget = logo;
    }

    private static void Route()
    {
        GameObject bus = Make("bus", null, new Vector3(0f, 0f, -2f));
        bus.tag = "Player";
        bus.AddComponent<Rigidbody>();
        RCC_CarControllerV3 car = bus.AddComponent<RCC_CarControllerV3>();
        car.FrontLeftWheelCollider = Make("wheelFL", bus, new Vector3(-1.2f, 0.5f, 4f)).AddComponent<RCC_WheelCollider>();
        Collider body = Make("body", bus, new Vector3(0f, 1f, 0f)).AddComponent<Collider>();
        body.tag = "Bus";
        body.size = new Vector3(3f, 3f, 12f);
        bus.AddComponent<Animation>();
        BusAI ai = bus.AddComponent<BusAI>();
        ai.vhod = Make("vhod", bus, new Vector3(1.6f, 1f, 3f)).transform;
        ai.vhod.rotation = Quaternion.Euler(0f, -90f, 0f);
        ai.vihod = Make("vihod", bus, new Vector3(2.5f, 0f, -3f)).transform;
        ai.nameAnim = "door";
        ai.pedikiExitPrefab = ExitPassengers();
        GameObject seated = Make("sittingPers", bus);
        ai.ptb = Enumerable.Range(0, 4).Select(i => Make("seat" + i, bus, new Vector3(i % 2 - 0.5f, 1f, i - 2f)).transform).ToArray();
        ai.sittingPers = Enumerable.Range(0, 4).Select(i => Make("figure" + i, seated)).ToArray();
        ai.pidoriVnutri = seated;
        ai.spriteCircle = Make("spriteCircle", ui);
        ai.spriteFillAmontCircle = ai.spriteCircle.AddComponent<UISprite>();
        ai.spriteFillAmontCircle.fillAmount = 0f;

        Transform[] stop = stops.Select((z, i) => Stop(i, z)).ToArray();
        GameObject game = Make("game");
        BusController control = game.AddComponent<BusController>();
        control.marsrut1 = new[] { stop[0], stop[1], stop[2] };
        control.marsrut2 = new[] { stop[0], stop[2], stop[1] };
        control.marsrut3 = new[] { stop[1], stop[2], stop[0] };
        control.marsrut4 = new[] { stop[2], stop[1], stop[0] };
        new[] { control.marsrut1, control.marsrut2, control.marsrut3, control.marsrut4 }[PlayerPrefs.GetInt("numberRoute")][0].GetComponent<BusStopPasControl>().ActivePassengers();
        control.mapContr = Make("map").AddComponent<MapController>();
        control.mapMarshr1 = Make("mapMarshr1", control.mapContr.gameObject);
        control.mapMarshr2 = Make("mapMarshr2", control.mapContr.gameObject);
        control.mapMarshr3 = Make("mapMarshr3", control.mapContr.gameObject);
        control.mapMarshr4 = Make("mapMarshr4", control.mapContr.gameObject);
        control.mapTargetPoint = Make("mapTargetPoint", null, new Vector3(0f, 50f, 0f)).transform;
        control.arrow = Make("arrow", bus, new Vector3(0f, 4f, 0f)).transform;
        control.carPathControl = bus.AddComponent<CarPath>();
        control.admobInterst = Make("ads").AddComponent<AdMobBannerInterstitial>();
        control.openDoorClip = new AudioClip("openDoor");
        control.mainSittingsPers = seated;
        control.labZarabValue = Make("labZarabValue", ui).AddComponent<UILabel>();
        control.labZarabValue.gameObject.AddComponent<MoneyLabelControl>();
        game.AddComponent<GameInfo>();
        Wire(control);
        control.uisprShtrafi.color = new Color(1f, 1f, 1f, 0f);
        Wire(ai);
        NGameMenu menu = Make("gameMenu").AddComponent<NGameMenu>();
        menu.winTimeScale = 0.5f;
        menu.lossTimeScale = 0.2f;
        Wire(menu);
        Make("sound").AddComponent<AudioSource>().gameObject.AddComponent<SoundPlayer>();
        UnityAdsPrefab ads = Make("unityAds").AddComponent<UnityAdsPrefab>();
        typeof(UnityAdsPrefab).GetField("androidGameId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ads, "1234567");
        typeof(UnityAdsPrefab).GetField("enableTestMode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ads, true);
        Collider redLight = Make("redLight", null, new Vector3(0f, 0f, 150f)).AddComponent<Collider>();
        redLight.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        redLight.tag = "RedBrake";
        redLight.isTrigger = true;
        redLight.size = new Vector3(12f, 4f, 2f);
        Nest(new[]
        {
            new[] { "sprGasolinePlus", "labText1", "labWatch" }, new[] { "sprGiveFullBak", "labText2" },
            new[] { "sprRemontPlus", "labText11", "labWatch1" }, new[] { "sprFullRemont", "labText12" },
            new[] { "sprPlusZP", "labNachislenie", "labZpValue", "labPlusPremia", "labSmotret" },
            new[] { "sprShtrafi", "uisprShtrafi", "labTypeShtraf", "labShtrafValue" }, new[] { "objlabMoney", "labMoney" },
            new[] { "butOpenDoor", "redArrows" }
        }, "butOpenDoor", "sprGasolinePlus", "sprGiveFullBak", "sprRemontPlus", "sprFullRemont", "sprPlusZP", "spriteCircle", "loadingLabel");
        Traffic();
        Scenery(bus.transform);
    }

    /// <summary>A stop beside the road: its trigger, the curb the door faces, its near point and two waiting passengers.</summary>
    private static Transform Stop(int index, float z)
    {
        GameObject stop = Make("busStop" + index, null, new Vector3(3f, 0f, z));
        stop.tag = "busStop";
        Collider trigger = stop.AddComponent<Collider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(6f, 4f, 14f);
        stop.AddComponent<BusStopPasControl>().nearWP = Make("nearWP" + index, stop, new Vector3(3f, 0f, 2f)).transform;
        Collider curb = Make("curb" + index, stop, new Vector3(2f, 0f, 0f)).AddComponent<Collider>();
        curb.tag = "checkBS";
        curb.size = new Vector3(1f, 4f, 10f);
        GameObject waiting = Make("busPcgr", stop);
        waiting.AddComponent<SpawnerUnderBusStop>();
        for (int i = 0; i < 2; i++)
        {
            Make("passenger", waiting, new Vector3(2f, 0f, 2f * i - 1f)).SetActive(false);
        }
        trigger.enabled = false;
        return stop.transform;
    }

    private static GameObject ExitPassengers()
    {
        GameObject prefab = Engine.Prefab(Make("pedikiExit"));
        prefab.AddComponent<SpawnerExitPassengers>();
        for (int i = 0; i < 2; i++)
        {
            GameObject passenger = Make("exitPassenger" + i, prefab, new Vector3(0f, 0f, i));
            passenger.AddComponent<BusExitPassengerAI>();
            passenger.AddComponent<Animator>();
            passenger.AddComponent<Rigidbody>();
            passenger.AddComponent<CapsuleCollider>().isTrigger = true;
            passenger.SetActive(false);
        }
        return prefab;
    }

    /// <summary>Puts widgets inside their panels (the first name of each list), and hides what shows only on events.</summary>
    private static void Nest(string[][] panels, params string[] hidden)
    {
        foreach (string[] panel in panels)
        {
            foreach (string child in panel.Skip(1))
            {
                Engine.Find(child).transform.SetParent(Engine.Find(panel[0]).transform);
            }
        }
        foreach (string name in hidden)
        {
            Engine.Find(name).SetActive(false);
        }
    }

    /// <summary>The car pool, one traffic car prefab, two spawn points near the bus, the waypoint loop and a traffic light on it.</summary>
    private static void Traffic()
    {
        Make("TrafficPool").AddComponent<PoolManager>();
        GameObject prefab = Engine.Prefab(Make("trafficCar"));
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<Collider>().size = new Vector3(2f, 2f, 4f);
        prefab.AddComponent<RCC_CarControllerV3>().FrontLeftWheelCollider = Make("wheelFL", prefab, new Vector3(-0.9f, 0.4f, 1.4f)).AddComponent<RCC_WheelCollider>();
        prefab.AddComponent<RCC_AICarController>();
        prefab.AddComponent<PoolObject>();
        GameObject traffic = Make("traffic");
        SpawnTrafficCars spawner = traffic.AddComponent<SpawnTrafficCars>();
        spawner.carPrefabs = new[] { prefab };
        spawner.spawnPoints = new[] { Make("spawn0", traffic, new Vector3(-40f, 0f, 20f)).transform, Make("spawn1", traffic, new Vector3(-40f, 0f, -20f)).transform };
        Vector3[] loop = { new Vector3(-40f, 0f, 100f), new Vector3(-140f, 0f, 100f), new Vector3(-140f, 0f, -60f), new Vector3(-40f, 0f, -60f) };
        spawner.waypoints = loop.Select((p, i) => Make("wp" + i, traffic, p).transform).ToArray();
        Collider light = Make("trafficLight", null, new Vector3(-40f, 0f, 60f)).AddComponent<Collider>();
        light.tag = "BrakeZone";
        light.isTrigger = true;
        light.size = new Vector3(10f, 4f, 10f);
        light.gameObject.AddComponent<RCC_AIBrakeZone>().targetSpeed = 0f;
    }

    /// <summary>The cameras, water, a turning sign, a short-lived effect and an arc preview that ends at the bus.</summary>
    private static void Scenery(Transform bus)
    {
        Make("camera", null, new Vector3(0f, 10f, -15f)).AddComponent<CameraRotator>();
        SmoothFollow2D minimap = Make("minimapCamera", null, new Vector3(20f, 30f, -10f)).AddComponent<SmoothFollow2D>();
        minimap.target = bus;
        minimap.damperX = minimap.damperY = 0.3f;
        GameObject water = Make("water", null, new Vector3(30f, 0f, 60f));
        water.AddComponent<MeshRenderer>();
        water.AddComponent<WaterSimpleScript>().offestValue = new Vector2(0.001f, 0.002f);
        GameObject sign = Make("sign", null, new Vector3(-6f, 3f, 30f));
        sign.AddComponent<MeshRenderer>().boundsOffset = new Vector3(1f, 0f, 0f);
        RotatorScript rotator = sign.AddComponent<RotatorScript>();
        rotator.Speed = 90f;
        rotator.BoundsCenterMode = true;
        Make("effect").AddComponent<LifetimeDestroyer>().LifeTime = 3f;
        SplineMove arc = Make("arc", null, new Vector3(-6f, 0f, 0f)).AddComponent<SplineMove>();
        arc.target = bus;
        arc.spherePrefab = Engine.Prefab(Make("sphere"));
        arc.SpheresCount = 10;
        arc.displayPreview = true;
    }

    private static GameObject Make(string name, GameObject parent = null, Vector3 position = default(Vector3))
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            g.transform.SetParent(parent.transform);
        }
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>Gives each empty public widget field that the editor would wire a new object, under the UI root, named after the field.</summary>
    private static void Wire(MonoBehaviour script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.GetValue(script) == null && (f.FieldType == typeof(GameObject) || typeof(UIWidget).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(UIProgressBar)))
            {
                GameObject g = Make(f.Name, ui);
                f.SetValue(script, f.FieldType == typeof(GameObject) ? g : (object)g.AddComponent(f.FieldType));
            }
        }
    }
}
