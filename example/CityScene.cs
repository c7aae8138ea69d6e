// Builds the game's scene in code, as its scene file would, with blank placeholders for art and
// sound. Engine.LoadScene() then starts it.
using System.Reflection;
using CityBus;
using EVP;
using UnityEngine;

/// <summary>
/// Holds the objects the host reads or taps after building: the bus, its conductor and front door,
/// the HUD, the stands, the level data, the coins and the music source.
/// </summary>
public class CityScene
{
    public GameObject bus;
    public BusConductor conductor;
    public DoorHandler[] doors;
    public HUDMenuEventListner hud;
    public CityBusLevel level;
    public CityBusLevelManager levelManager;
    public CityBusStandsManager standsManager;
    /// <summary>
    /// Its length decides how many stands Build makes, and each stand's id equals its index here,
    /// which is the number ActiveStand.stand refers to.
    /// </summary>
    public CityBusStand[] stands = new CityBusStand[2];
    public CoinsHandler coins;
    public AudioSource music;
    public GameObject cameraChild;

    /// <summary>
    /// Objects are made in dependency order: managers, sound, camera, ground, stands, level data,
    /// then the bus, and last the HUD, which is wired to the bus parts. It only creates and links
    /// objects and starts nothing.
    /// </summary>
    public static CityScene Build()
    {
        CityScene scene = new CityScene();
        Add<GameManager>("GameManager");
        Add<SubMenusManager>("SubMenusManager");
        Add<GAManager>("GAManager");
        scene.coins = Add<CoinsHandler>("CoinsHandler");
        // DeductCoins subtracts each fine from this starting balance, so a fine of 20 leaves 80.
        scene.coins.coins = 100;

        GameObject soundObject = Make("SoundManager");
        // This source is added before SoundManager's own sources, so the music is the object's
        // first AudioSource, and playing effects or the horn never changes the music clip.
        scene.music = soundObject.AddComponent<AudioSource>();
        SoundManager sound = soundObject.AddComponent<SoundManager>();
        sound.effects = soundObject.AddComponent<AudioSource>();
        sound.hornSource = soundObject.AddComponent<AudioSource>();
        sound.hornSource.clip = new AudioClip { name = "horn" };
        // PlaySound picks a clip by the SoundState number, so this order must follow that enum:
        // BUTTONCLICKSOUND is 3 and plays buttonClick.
        sound.stateSounds = new[] { new AudioClip { name = "levelSuccess" }, new AudioClip { name = "levelFail" }, new AudioClip { name = "vehicleStart" }, new AudioClip { name = "buttonClick" } };
        sound.wiper = new AudioClip { name = "wiper" };
        sound.hardBrakes = new AudioClip { name = "hardBrakes" };

        VehicleCameraController rig = Add<VehicleCameraController>("CameraRig");
        Add<Camera>("Main Camera", rig.transform).gameObject.tag = "MainCamera";
        // The camera added just above is the rig's only child, so index 0 puts Clouds under the
        // Main Camera, hidden from the start.
        scene.cameraChild = Make("Clouds", rig.transform.GetChild(0));
        scene.cameraChild.SetActive(false);

        BoxCollider ground = Add<BoxCollider>("Ground");
        // With height 1 and the centre at -0.5, the top face lies at y 0. The ground spans x -200
        // to 200 and z -500 to 500.
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(400, 1, 1000);

        // Two stands on the right of the road ahead, their triggers over the lane.
        for (int i = 0; i < scene.stands.Length; i++)
        {
            // Stand i sits at z 40 + 40i, so stand 0 is at z 40 and stand 1 at z 80. Both are
            // ahead of the bus, which starts at the origin.
            CityBusStand stand = scene.stands[i] = Add<CityBusStand>("Stand" + i, null, new Vector3(6, 0, 40 + 40 * i));
            stand.id = i;
            // Program.Screen reports a stand as open or closed from this collider's enabled flag.
            // It is the only BoxCollider on the stand object itself.
            BoxCollider trigger = stand.gameObject.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            // The centre is shifted 5 to the left, so stand 0's trigger covers x -2 to 4 and z 33
            // to 47.
            trigger.center = new Vector3(-5, 1.5f, 0);
            trigger.size = new Vector3(6, 3, 14);
            // Three seats sit one metre apart at local z -1, 0 and 1. Stand 1's level entry has
            // three passengers already standing, one per seat.
            stand.passengerWaitingTransforms = new CityBusStandSeat[3];
            for (int j = 0; j < 3; j++)
                stand.passengerWaitingTransforms[j] = Add<CityBusStandSeat>("Seat" + j, stand.transform, new Vector3(1, 0, j - 1));
            Add<MeshRenderer>("Shelter", stand.transform);
            Add<MeshRenderer>("Sign", stand.transform);
            stand.standIndication = Make("Indication", stand.transform);
            stand.arrow = Make("Arrow", stand.transform);
        }

        scene.standsManager = Add<CityBusStandsManager>("StandsManager");
        scene.standsManager.passengerScale = 1;
        GameObject prefabs = Make("Prefabs");
        // The template passenger is kept under an inactive parent, so it stays out of play and out
        // of GameObject.Find.
        prefabs.SetActive(false);
        scene.standsManager.passengerPrefabs = new[] { Add<PersonController>("Passenger", prefabs.transform).gameObject };
        scene.standsManager.crashSparks = Add<ParticleSystem>("CrashSparks");

        GameObject direction = Make("Direction0", null, new Vector3(0, 0, 20));
        direction.SetActive(false);
        // The level visits stand 0 and then stand 1, with 120 as its time allowed. BusSpawn has no
        // position given, so it lies at the origin.
        scene.level = new CityBusLevel
        {
            directions = new[] { direction },
            activeStands = new[]
            {
                new CityBusLevel.ActiveStand { stand = 0, noAlreadyStanding = 2, noToArrive = 2 },
                new CityBusLevel.ActiveStand { stand = 1, noAlreadyStanding = 3, noToDepart = 2, noToArrive = 3 }
            },
            busSpawningTransform = Make("BusSpawn").transform,
            totalTimeAllowed = 120
        };
        scene.levelManager = Add<CityBusLevelManager>("LevelManager");
        scene.levelManager.cloudyWeatherSkybox = new Material { name = "CloudySkybox" };
        scene.levelManager.cityBusLevels = new[] { scene.level };

        GameObject bus = scene.bus = Make("Bus", null, scene.level.busSpawningTransform.position);
        bus.tag = "CityBus";
        // The Rigidbody is added before VehicleController, whose speed and FixedUpdate both read
        // it.
        bus.AddComponent<Rigidbody>();
        BoxCollider body = bus.AddComponent<BoxCollider>();
        // The body is 2.5 wide and 10 long, with its base at y 0. The outer points lie just
        // outside it, at x ±1.6 and z ±5.2.
        body.center = new Vector3(0, 1.5f, 0);
        body.size = new Vector3(2.5f, 3, 10);
        VehicleController vehicle = bus.AddComponent<VehicleController>();
        bus.AddComponent<VehicleAudio>();
        bus.AddComponent<VehicleVisuals>();
        // Right, front, left, back, and the door that every passenger's path ends at.
        bus.AddComponent<BusController>().busOuterTransforms = new[]
        {
            Outer(bus, new Vector3(1.6f, 1, 0), 90), Outer(bus, new Vector3(0, 1, 5.2f), 0), Outer(bus, new Vector3(-1.6f, 1, 0), -90),
            Outer(bus, new Vector3(0, 1, -5.2f), 180), Outer(bus, new Vector3(1.6f, 1, 3), 90)
        };
        scene.conductor = bus.AddComponent<BusConductor>();
        bus.AddComponent<WheelControllerGenericNew>();
        ParkingLotController parking = bus.AddComponent<ParkingLotController>();
        // Both doors sit on the right face, at x 1.25, half the body's width. The front door at z
        // 3 lines up with the last outer point.
        scene.doors = new[] { Add<DoorHandler>("FrontDoor", bus.transform, new Vector3(1.25f, 1.5f, 3)), Add<DoorHandler>("RearDoor", bus.transform, new Vector3(1.25f, 1.5f, -2)) };
        // The two doors are linked both ways, each naming the other.
        scene.doors[0].otherDoor = scene.doors[1];
        scene.doors[1].otherDoor = scene.doors[0];
        // On each Update, the conductor keeps this door in step with
        // WheelControllerGenericNew.curStatus.doorOpened, and Screen prints the bus doors from it.
        scene.conductor.doorHandler = scene.doors[0];

        VehicleManager vm = Add<VehicleManager>("VehicleManager");
        // With one vehicle, SelectNextVehicle computes (0 + 1) % 1, which is 0, so it lands on the
        // same bus again.
        vm.vehicles = new[] { vehicle };
        vm.cameraController = rig;

        // The same HUD goes to the scene, the conductor and the parking controller; CoinsHandler
        // reaches it through BusConductor.instance.
        scene.hud = scene.conductor.hud = parking.hud = BuildHud(vehicle, vm, rig);
        return scene;
    }

    // The HUD, high above the road: every button is an object with a collider, every label and
    // sprite a widget, named after the HUD's field.
    static HUDMenuEventListner BuildHud(VehicleController vehicle, VehicleManager vm, VehicleCameraController rig)
    {
        GameObject hudObject = Make("HUD", null, new Vector3(0, 1000, 0));
        // Program.Shown treats every widget below this panel as hidden while the panel's alpha is
        // 0.
        hudObject.AddComponent<UIPanel>();
        HUDMenuEventListner hud = hudObject.AddComponent<HUDMenuEventListner>();
        // Fields of any other type stay unset here, and the lines after the loop fill those the
        // game needs.
        foreach (FieldInfo field in typeof(HUDMenuEventListner).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(GameObject))
                field.SetValue(hud, Add<BoxCollider>(field.Name, hudObject.transform).gameObject);
            else if (typeof(UIWidget).IsAssignableFrom(field.FieldType))
                field.SetValue(hud, Make(field.Name, hudObject.transform).AddComponent(field.FieldType));
            if (field.GetValue(hud) is UISprite sprite)
                sprite.spriteName = field.Name;
            // The lit state of each button starts hidden.
            if (field.Name.EndsWith("On") || field.Name.EndsWith("ON"))
                ((GameObject)field.GetValue(hud)).SetActive(false);
        }
        // These two lines replace the sprite names the loop gave from the field names.
        hud.DBtn.spriteName = "D-ON";
        hud.RBtn.spriteName = "R-up";
        hud.target = vehicle;
        hud.vm = vm;
        hud.cameraController = rig;
        // Program's wheel command sets this angle, and GetInput divides it by 360: 90 degrees
        // gives 0.25, and anything past ±360 clamps to ±1.
        hud.steeringWheel = Add<SteeringWheel>("SteeringWheel", hudObject.transform);
        hud.fuelTime = Add<Fuel_Time>("FuelGauge", hudObject.transform);
        hud.fuelTime.fuel = hud.fuelTime.gameObject.AddComponent<UISprite>();
        hud.fuelTime.fuel.spriteName = "fuel";
        hud.rpmNeedle = Make("rpmNeedle", hudObject.transform).transform;
        hud.lights = new[] { Add<BoxCollider>("LightsOff", hudObject.transform).gameObject, Add<BoxCollider>("LightsLow", hudObject.transform).gameObject, Add<BoxCollider>("LightsHigh", hudObject.transform).gameObject };
        foreach (GameObject prompt in new[] { hud.btnseatBeltOff, hud.btnleftIndiOff, hud.btnrightIndiOff, hud.btnengineOff, hud.countDown.gameObject })
        {
            TweenScale tween = prompt.AddComponent<TweenScale>();
            tween.enabled = false;
            // The four prompts pulse back and forth while the countdown scales once; every tween
            // starts disabled.
            tween.pingPong = prompt != hud.countDown.gameObject;
        }
        // Under msgPanel, the XP labels are hidden by Shown whenever that panel fades out.
        hud.MinusXPLbl.transform.SetParent(hud.msgPanel.transform);
        hud.PlusXPLbl.transform.SetParent(hud.msgPanel.transform);
        // These are kept in no HUD field, but as a label and a sprite under the HUD they still
        // appear in Screen's lists.
        Make("PassengerCount", hudObject.transform).AddComponent<UILabel>().gameObject.AddComponent<PassengerCount>();
        Make("PassengerHappiness", hudObject.transform).AddComponent<UISprite>().gameObject.AddComponent<PassengerHappiness>();

        Transform tutorial = hud.TutorialContainer.transform;
        string[] steps = { "Start the engine and fasten your belt", "Drive to the open stand", "Stop there and open the doors" };
        hud.TutorialLabels = new UILabel[steps.Length];
        for (int i = 0; i < steps.Length; i++)
        {
            hud.TutorialLabels[i] = Add<UILabel>("TutorialLabel" + i, tutorial);
            hud.TutorialLabels[i].text = steps[i];
            // Only the first step shows at the start.
            hud.TutorialLabels[i].gameObject.SetActive(i == 0);
        }
        hud.ShowTutorialButtons.transform.SetParent(tutorial);
        Add<BoxCollider>("NextBtn", hud.ShowTutorialButtons.transform);
        Add<BoxCollider>("Skipbtn", hud.ShowTutorialButtons.transform);
        // The rename lets a tap line address this button as Closebtn. GameObject.Find only sees it
        // once it and the tutorial are active.
        hud.CloseTutorialButton.name = "Closebtn";
        hud.CloseTutorialButton.transform.SetParent(tutorial);
        hud.CloseTutorialButton.SetActive(false);
        tutorial.gameObject.SetActive(false);
        hud.startTutorial.SetActive(false);
        return hud;
    }

    /// <summary>
    /// Adds a child point at a local position, turned by yaw degrees about the up axis: 90 faces
    /// right, -90 left, 180 backward.
    /// </summary>
    static Transform Outer(GameObject bus, Vector3 position, float yaw)
    {
        Transform outer = Make("Outer", bus.transform, position).transform;
        outer.localRotation = Quaternion.Euler(new Vector3(0, yaw, 0));
        return outer;
    }

    /// <summary>
    /// With no parent the object stays at the root, where its local position is its world position.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Each call makes a new object, so no two components built this way share an object.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component
    {
        return Make(name, parent, position).AddComponent<T>();
    }
}
