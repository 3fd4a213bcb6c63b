// The game's scenes and prefabs, built in code in place of Unity's scene files: the project's own
// classes with only the objects and fields the scripts look up or bind. Art and sound are blank
// placeholders.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;
using VehicleType = MyVehicleProp.VehicleType;

/// <summary>
/// Nothing is built at registration: every scene and prefab is a delegate handed to EnginePlayer
/// under its name, and its objects are created only when that delegate runs.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Player vehicles and traffic car models are put on this layer, and Traffic turns it into the
    /// obstacle mask 1 &lt;&lt; 8 = 256 for its agents and spawn points.
    /// </summary>
    public const int VehicleLayer = 8;
    /// <summary>
    /// Indexed by vehicle id minus one: id 1 is free and id 3 costs 2500; the five entries cover
    /// ids 1 to 5.
    /// </summary>
    static readonly int[] vehiclePrices = { 0, 800, 2500, 5000, 10000 };

    public static void Register(VehicleType vehicleType)
    {
        // Only these four types get prefabs, each with ids 1 to TOTAL_VEHICLES, under paths such
        // as "Bus/PlayerBus2".
        foreach (VehicleType type in new[] { VehicleType.Auto, VehicleType.Taxi, VehicleType.Bus, VehicleType.Truck })
            for (int id = 1; id <= SimGarageManager.TOTAL_VEHICLES; id++)
            {
                VehicleType t = type;
                // A for loop has one id variable for all its passes, so a lambda capturing it
                // would see TOTAL_VEHICLES + 1 once the loop ends; this copy gives each prefab its
                // own id, while the foreach variable is already fresh on every pass.
                int vehId = id;
                EnginePlayer.RegisterPrefab(type + "/Player" + type + id, () => Vehicle(t, vehId));
            }
        EnginePlayer.RegisterScene("SceneSplash", Splash);
        // A loading screen that moves on to SceneHome; Splash's LevelName points here, giving the
        // chain SceneSplash, SceneLoadingHome, SceneHome.
        EnginePlayer.RegisterScene("SceneLoadingHome", () => Loading("SceneHome"));
        EnginePlayer.RegisterScene("SceneHome", () => Home(vehicleType));
        // The garage's loading scene gets a LevelLoader with only its target name and no loading
        // bar.
        EnginePlayer.RegisterScene("SceneLoadingGarage", () => Add<LevelLoader>(Obj("LevelLoader")).levelName = "SceneGarage");
        EnginePlayer.RegisterScene("SceneGarage", () => Garage(vehicleType));
        EnginePlayer.RegisterScene("SceneLevels", Levels);
        // The coins label is made with a null parent, so it sits at the scene root instead of
        // under a canvas.
        EnginePlayer.RegisterScene("SceneInfLevels", () => Add<InfLevelManager>(Obj("InfLevelManager")).labelTotCash = Label("TextCoins", null));
        EnginePlayer.RegisterScene("SceneLoadingLevel", () => Add<LoadGameLevel>(Obj("LoadGameLevel")));
        // Level1 up to Level TOTAL_LEVELS all get the same builder; the lambda captures the
        // vehicleType parameter, not the loop variable, so the levels differ only in scene name.
        for (int level = 1; level <= LevelManager.TOTAL_LEVELS; level++)
            EnginePlayer.RegisterScene("Level" + level, () => Level(vehicleType));
    }

    // ---- helpers, in place of the editor ----

    static GameObject Obj(string name, Transform parent = null, float x = 0f, float z = 0f, bool active = true, string tag = null)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the child's local values, so the local position set next is relative
        // to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        // Height is always 0: x and z lay the scene out on a flat grid, in the parent's space when
        // there is one.
        go.transform.localPosition = new Vector3(x, 0f, z);
        if (tag != null) go.tag = tag;
        // Activation is set last, after parent and tag, so an object asked for as inactive is
        // returned inactive.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

    /// <summary>Sets a serialized field, public or [SerializeField], as a scene file does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Panels start hidden unless asked otherwise, and each carries a CanvasGroup.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = false)
    {
        GameObject panel = Obj(name, parent, active: active);
        Add<CanvasGroup>(panel);
        return panel;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(Obj(name, parent));
        label.text = text;
        return label;
    }

    /// <summary>
    /// Buttons get an Image beside the Button and start active, unlike panels.
    /// </summary>
    static GameObject Button(string name, Transform parent, bool active = true)
    {
        GameObject button = Obj(name, parent, active: active);
        Add<Image>(button);
        Add<Button>(button);
        return button;
    }

    /// <summary>
    /// Always three buttons in this order: touch, tilt, steering wheel; Home, Garage and Level each
    /// build a fresh set.
    /// </summary>
    static Button[] ControlButtons(Transform parent) => new[]
    {
        Button("ButtonTouch", parent).GetComponent<Button>(),
        Button("ButtonTilt", parent).GetComponent<Button>(),
        Button("ButtonSteeringWheel", parent).GetComponent<Button>(),
    };

    static Slider Slider(string name, Transform parent, System.Action onChange)
    {
        Slider slider = Add<Slider>(Obj(name, parent));
        // The listener drops the new float, so the handler is only told that the value changed.
        slider.onValueChanged.AddListener(_ => onChange());
        return slider;
    }

    static SphereCollider Sphere(GameObject go, float radius, bool trigger)
    {
        SphereCollider sphere = Add<SphereCollider>(go);
        sphere.radius = radius;
        sphere.isTrigger = trigger;
        return sphere;
    }

    /// <summary>
    /// 44100 samples at 44100 Hz in one channel make each clip one second long.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    /// <summary>
    /// Two materials, made from the shaders named Dress1 and Dress2.
    /// </summary>
    static Material[] Dresses() => new[] { new Material(Shader.Find("Dress1")), new Material(Shader.Find("Dress2")) };

    /// <summary>
    /// A 4 × 4 texture used whole, with the pivot at its centre (0.5, 0.5).
    /// </summary>
    static Sprite BlankSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one / 2f);

    // ---- prefabs ----

    /// <summary>A player vehicle: tagged Player, with its seats, doors, cameras and pickup point.</summary>
    static GameObject Vehicle(VehicleType type, int id)
    {
        GameObject veh = Obj("Player" + type + id, tag: "Player");
        // Player vehicles share VehicleLayer with traffic car models, so the traffic obstacle
        // masks include them.
        veh.layer = VehicleLayer;
        Add<Rigidbody>(veh);
        // A solid sphere of radius 2.5 for bus and truck, 1.5 for auto and taxi.
        Sphere(veh, type == VehicleType.Bus || type == VehicleType.Truck ? 2.5f : 1.5f, false);
        Add<RCC_CarControllerV3>(veh);
        MyVehicleProp prop = Add<MyVehicleProp>(veh);
        prop.vehicleType = type;
        prop.vehId = id;
        prop.vehName = type + " " + id;
        // vehName reads e.g. "Taxi 3", and id 3 takes vehiclePrices[2] = 2500.
        prop.price = vehiclePrices[id - 1];
        // The door sits 1 unit to the side and the goods holder 1 unit behind the vehicle's
        // origin.
        prop.vehDoor = Obj("Door", veh.transform, 1f).transform;
        prop.GoodsHolder = Obj("GoodsHolder", veh.transform, 0f, -1f).transform;
        GameObject glass = Obj("Glass", veh.transform);
        prop.glass = Add<Renderer>(glass);
        // EnterPos, ExitPos and TargetPos are bound to no field here; they carry only a name and
        // an offset of 1.5 or 6 units along x.
        Obj("EnterPos", veh.transform, 1.5f);
        Obj("ExitPos", veh.transform, 1.5f);
        Obj("TargetPos", veh.transform, 6f);
        // Seats SP1 up to SP maxPassengers, each half a unit further back: SP1 at z -0.5, SP3 at z
        // -1.5.
        for (int seat = 1; seat <= PassengerManager.maxPassengers; seat++)
            Obj("SP" + seat, veh.transform, 0f, -seat * 0.5f);
        PickupVehicle pickup = Add<PickupVehicle>(veh);
        pickup.pickupCam = Obj("PickupCam", veh.transform, active: false);
        Add<Camera>(pickup.pickupCam);
        // The pickup point, 3.5 units to the side, is tagged Pickup_Point for every vehicle type;
        // only the bus also gets the trigger below.
        GameObject pickupPoint = Obj("PickupPoint", veh.transform, 3.5f, tag: "Pickup_Point");
        pickup.pickupPoint = pickupPoint.transform;
        if (type == VehicleType.Bus)
        {
            // Riders walk into this trigger; its own body keeps its events off the bus.
            Add<Rigidbody>(pickupPoint).isKinematic = true;
            Sphere(pickupPoint, 0.5f, true);
        }
        return veh;
    }

    // ---- scenes ----

    static void Splash()
    {
        // The bgm, sfx, plug and client_manager objects are bound to no field; each carries a tag
        // of its own name.
        GameObject bgm = Obj("bgm", tag: "bgm");
        Add<AudioSource>(bgm);
        BGMManager music = Add<BGMManager>(bgm);
        music.GameintroClip = Clip("GameIntro");
        music.GameintroLoopClip = Clip("GameIntroLoop");
        music.ChallengesLoopClip = Clip("ChallengesLoop");
        music.InfRaceLoopClip = Clip("InfRaceLoop");
        music.ResultClip = Clip("Result");

        GameObject sfx = Obj("sfx", tag: "sfx");
        Add<AudioSource>(sfx);
        SFXManager sounds = Add<SFXManager>(sfx);
        sounds.buttonClip = Clip("Button");
        sounds.coinsClip = Clip("Coins");
        sounds.elephantClip = Clip("Elephant");
        sounds.crashClip = Clip("Crash");
        sounds.peopleShoutClip = Clip("PeopleShout");
        // Three horn clips in a fixed array.
        sounds.hornClips = new[] { Clip("Horn1"), Clip("Horn2"), Clip("Horn3") };

        Add<MyPluginManager>(Obj("plug", tag: "plug"));
        Add<ClientManager>(Obj("client_manager", tag: "client_manager"));

        GameObject canvas = Obj("Canvas");
        SplashScript splash = Add<SplashScript>(canvas);
        splash.imgSplash1 = Add<CanvasGroup>(Obj("Logo1", canvas.transform));
        splash.imgSplash2 = Add<CanvasGroup>(Obj("Logo2", canvas.transform));
        // LevelName names the loading scene that leads to SceneHome; intro music is switched on
        // for this first screen.
        splash.LevelName = "SceneLoadingHome";
        splash.playIntroMusic = true;
    }

    static void Loading(string next)
    {
        LoadThisScene loader = Add<LoadThisScene>(Obj("Loading"));
        loader.levelName = next;
        // The loading bar is a child of the loader object, not of a canvas.
        loader.pbLoadingBar = Add<Slider>(Obj("LoadingBar", loader.transform));
    }

    static void Home(VehicleType vehicleType)
    {
        GameObject canvas = Obj("Canvas");
        HomeManager home = Add<HomeManager>(Obj("HomeManager"));
        home.vehicleType = vehicleType;
        // RefPos sits at the scene root, 10 units along z.
        home.RefPos = Obj("RefPos", null, 0f, 10f);
        home.txtVersion = Label("TextVersion", canvas.transform);
        home.txtCoins = Label("TextCoins", canvas.transform);
        home.PanelExit = Panel("PanelExit", canvas.transform);
        home.PanelSettings = Panel("PanelSettings", canvas.transform);
        // The manager's own SFXVolumeChange and BGMVolumeChange methods become the Actions, so
        // each slider change calls them with no argument.
        home.sfxVolumeSlider = Slider("SliderSFX", home.PanelSettings.transform, home.SFXVolumeChange);
        home.bgmVolumeSlider = Slider("SliderBGM", home.PanelSettings.transform, home.BGMVolumeChange);
        // The control buttons are children of the settings panel, so they are inactive in the
        // hierarchy while it is hidden.
        home.controlButtons = ControlButtons(home.PanelSettings.transform);
        home.PanelCredits = Panel("PanelCredits", canvas.transform);
        home.PanelPurchase = Panel("PanelPurchase", canvas.transform);
        home.PanelWelcomeBonus = Panel("PanelWelcomeBonus", canvas.transform);
        // The bonus message is fixed text set here.
        home.txtRewardMsg = Label("TextRewardMsg", home.PanelWelcomeBonus.transform, "WELCOME BONUS: 1000 COINS");
        home.PanelAd = Panel("PanelAd", canvas.transform);

        // The home ad panel holds the server's ad; a second slot on the screen hides offline.
        ServerSpriteAdInitializer ads = Add<ServerSpriteAdInitializer>(Obj("ServerAds"));
        ServerSpriteAd panelAd = AdSlot("AdSlotHome", home.PanelAd.transform, "home_banner", ServerSpriteAd.AD_TYPE.ENGAGEMENT_UI, home);
        ServerSpriteAd cornerAd = AdSlot("AdSlotCorner", canvas.transform, "home_corner", ServerSpriteAd.AD_TYPE.BUTTON_UI, home);
        cornerAd.hideIfNoInternet = true;
        // UI_ADS order: the home panel slot first, then the corner slot.
        ads.UI_ADS = new[] { panelAd, cornerAd };
    }

    static ServerSpriteAd AdSlot(string name, Transform parent, string unit, ServerSpriteAd.AD_TYPE type, HomeManager home)
    {
        // Each slot is an Image carrying a ServerSpriteAd in Sprite format, linked back to the
        // HomeManager.
        GameObject slot = Obj(name, parent);
        Add<Image>(slot);
        ServerSpriteAd ad = Add<ServerSpriteAd>(slot);
        ad.adUnitname = unit;
        ad.adType = type;
        ad.adFormat = ServerSpriteAd.AD_FORMAT.Sprite;
        ad.homeManager = home;
        return ad;
    }

    static void Garage(VehicleType vehicleType)
    {
        GameObject canvas = Obj("Canvas");
        SimGarageManager garage = Add<SimGarageManager>(Obj("GarageManager"));
        garage.vehicleType = vehicleType;
        // The vehicle stand sits at the scene root, 10 units along z.
        garage.playerVehRef = Obj("VehicleStand", null, 0f, 10f);
        garage.OrbitCam = Add<bl_CameraOrbit>(Obj("OrbitCamera"));
        garage.labelTotCash = Label("TextCoins", canvas.transform);
        garage.vehPrice = Label("TextPrice", canvas.transform);
        garage.labelUnlockAmt = Label("TextUnlockAmount", canvas.transform);
        garage.LevelNo = Label("TextLevelNo", canvas.transform);
        garage.NextButton = Button("ButtonNext", canvas.transform);
        garage.VehUnlockButton = Button("ButtonUnlockVehicle", canvas.transform);
        garage.VehUnnlockAllButton = Button("ButtonUnlockAllVehicles", canvas.transform);
        // Both unlock-all fields point at the same object, so either name reaches
        // ButtonUnlockAllVehicles.
        garage.UnlockAllButton = garage.VehUnnlockAllButton;
        garage.PanelUnlockPopup = Panel("PanelUnlockPopup", canvas.transform);
        garage.PanelNotEnoughPopup = Panel("PanelNotEnough", canvas.transform);
        garage.PanelUnlockAllPopup = Panel("PanelUnlockAllOffer", canvas.transform);
        garage.settingsPanel = Panel("PanelSettings", canvas.transform);
        garage.sfxVolumeSlider = Slider("SliderSFX", garage.settingsPanel.transform, garage.SFXVolumeChange);
        garage.bgmVolumeSlider = Slider("SliderBGM", garage.settingsPanel.transform, garage.BGMVolumeChange);
        garage.controlButtons = ControlButtons(garage.settingsPanel.transform);
    }

    static void Levels()
    {
        GameObject canvas = Obj("Canvas");
        LevelManager levels = Add<LevelManager>(Obj("LevelManager"));
        levels.labelTotCash = Label("TextCoins", canvas.transform);
        // One button per level: index 0 is ButtonLevel1, so button i is named ButtonLevel(i + 1).
        levels.levelButtons = new GameObject[LevelManager.TOTAL_LEVELS];
        for (int i = 0; i < LevelManager.TOTAL_LEVELS; i++)
        {
            levels.levelButtons[i] = Button("ButtonLevel" + (i + 1), canvas.transform);
            Label("Text_LevelName", levels.levelButtons[i].transform);
            // Every button has its own Image_Lock child, and the host's locked list reports these
            // by parent name while they are active.
            Add<Image>(Obj("Image_Lock", levels.levelButtons[i].transform));
        }
        levels.UnlockAllButton = Button("ButtonUnlockAllLevels", canvas.transform);
        levels.PanelUnlockAll = Panel("PanelUnlockAllOffer", canvas.transform);
    }

    /// <summary>
    /// One level: the manager with its panels, the vehicle's start, what the vehicle type needs to
    /// win, and the checkpoints, hazards, traffic and scenery every level has. Objects the user
    /// drives to have plain names and lie well apart.
    /// </summary>
    static void Level(VehicleType vehicleType)
    {
        GameObject canvas = Obj("Canvas");
        // The game manager is tagged SimulM and the passenger manager AutoM; the passenger manager
        // is bound to no field of the game.
        GameObject managerObj = Obj("GameManager", tag: "SimulM");
        GameSimulationManager game = Add<GameSimulationManager>(managerObj);
        Add<PassengerManager>(Obj("PassengerManager", tag: "AutoM"));
        game.vehicleType = vehicleType;
        // Each level allows 120 seconds, two minutes.
        game.levelTimeInSecs = 120f;
        // StartPoint stands at the origin and doubles as checkpoint 0 below.
        game.initPosRef = Obj("StartPoint");

        game.PanelLoading = Panel("PanelLoading", canvas.transform);
        game.PanelControl = Panel("PanelControl", canvas.transform);
        game.tutoControlButtons = ControlButtons(game.PanelControl.transform);
        game.PanelGame = Panel("PanelGame", canvas.transform);
        Transform hud = game.PanelGame.transform;
        game.labelTimer = Label("TextTimer", hud);
        game.labelTotCoinsEarned = Label("TextTotalCoins", hud);
        game.labelPassengersInfo = Label("TextPassengers", hud);
        game.labelPassengersDropped = Label("TextGoodsLoaded", hud);
        game.unloadedGoods = Label("TextGoodsDelivered", hud);
        game.imgParking = Add<Image>(Obj("ImageParking", hud));
        // Three life bars on the HUD, and three stars later on the success panel.
        game.LifeBars = new[] { Obj("LifeBar1", hud), Obj("LifeBar2", hud), Obj("LifeBar3", hud) };
        game.controlButtons = ControlButtons(hud);
        game.miniMap = Obj("MiniMap", hud);
        game.PanelPause = Panel("PanelPause", canvas.transform);
        game.PanelMsg = Panel("PanelMessage", canvas.transform);
        game.labelMessage = Label("TextMessage", game.PanelMsg.transform);
        game.PanelCutScene = Panel("PanelCutScene", canvas.transform);
        game.PanelBlack = Panel("PanelBlack", canvas.transform);
        game.PanelContinue = Panel("PanelContinue", canvas.transform);
        game.labelContinueMsg = Label("TextContinue", game.PanelContinue.transform);
        game.imgSaveTimer = Add<Image>(Obj("ImageSaveTimer", game.PanelContinue.transform));

        game.PanelResultSuccess = Panel("PanelResultSuccess", canvas.transform);
        Transform success = game.PanelResultSuccess.transform;
        game.labelResCoinsEarned = Label("TextCoinsEarned", success);
        game.labelResTotCoinsEarned = Label("TextTotalCoinsAfter", success);
        game.buttonDblCoins = Button("ButtonDoubleCoins", success);
        game.Stars = new[] { Obj("Star1", success), Obj("Star2", success), Obj("Star3", success) };
        game.PanelResultFailure = Panel("PanelResultFailure", canvas.transform);
        Transform failure = game.PanelResultFailure.transform;
        game.labelFailureMsg = Label("TextFailure", failure);
        game.imgFailureImg = Add<Image>(Obj("ImageFailure", failure));
        game.spriteTimeOver = BlankSprite();
        game.spriteVehDamaged = BlankSprite();
        game.spriteKilledCivilian = BlankSprite();
        // Three objects are named TextTotalCoins: the HUD one and these two, one per result panel;
        // a lookup by name gets whichever comes first among live objects.
        game.allResTotalCoins = new[] { Label("TextTotalCoins", success), Label("TextTotalCoins", failure) };
        game.buttonRemAds = Button("ButtonRemoveAds", success);
        game.buttonUnlockAllVeh = Button("ButtonUnlockAllVehicles", success);
        game.buttonUnlockAllLevels = Button("ButtonUnlockAllLevels", success);

        // The RCC camera starts inactive, carries a Camera and AntiAliasing, and is passed to
        // Scenery as the player camera for the jump triggers.
        game.RCCCam = Obj("RCCCamera", active: false);
        game.rccCamScript = Add<RCC_Camera>(game.RCCCam);
        Add<Camera>(game.RCCCam);
        Add<AntiAliasing>(game.RCCCam);
        game.rccDashboardInputs = Add<RCC_DashboardInputs>(Obj("Dashboard", hud));
        // Colliders is an empty object with nothing but its name.
        Obj("Colliders");

        // Checkpoints: the first entry is the start, each passed checkpoint moves R's target on.
        GameObject cp1 = Obj("Checkpoint1", null, 20f, 0f, tag: "checkpoint");
        // Both checkpoints are triggers of radius 2 at x 20, at z 0 and z 40, 40 units apart.
        GameObject cp2 = Obj("Checkpoint2", null, 20f, 40f, tag: "checkpoint");
        Sphere(cp1, 2f, true);
        Sphere(cp2, 2f, true);
        game.CheckPoints = new[] { game.initPosRef, cp1, cp2 };
        game.isCheckPointRestore = true;

        // Along x -20, 40 units apart: a solid wall at z 0, a Water trigger of radius 3 at z 40
        // and a solid Human-tagged civilian at z 80.
        Sphere(Obj("Wall", null, -20f, 0f), 1f, false);
        Sphere(Obj("Water", null, -20f, 40f, tag: "Water"), 3f, true);
        Sphere(Obj("Civilian", null, -20f, 80f, tag: "Human"), 0.5f, false);

        // Auto and taxi carry one passenger, the bus three riders and any other type, such as
        // Truck, goods.
        if (vehicleType == VehicleType.Auto || vehicleType == VehicleType.Taxi)
            PassengerMission(game);
        else if (vehicleType == VehicleType.Bus)
            BusMission(game);
        else
            GoodsMission(game);

        // Traffic and hazards are built after the mission; Scenery gets the inactive RCC camera as
        // the player camera.
        game.aiController = Traffic();
        Hazards();
        Scenery(canvas.transform, game.RCCCam);
    }

    static VehPassenger Passenger(string name, Transform parent, float x, float z, bool bus, bool active = true)
    {
        // Tagged Passenger, with an Animator and a trigger of radius 0.5; the drop-side riders are
        // made inactive through active.
        GameObject person = Obj(name, parent, x, z, active, "Passenger");
        Add<Animator>(person);
        Sphere(person, 0.5f, true);
        // The body holding the Renderer is a separate child, and the glow another.
        GameObject body = Obj("Body", person.transform);
        Add<Renderer>(body);
        VehPassenger passenger = Add<VehPassenger>(person);
        passenger.isBusPassenger = bus;
        passenger.myBody = body;
        passenger.myDresses = Dresses();
        passenger.myGlow = Obj("Glow", person.transform);
        return passenger;
    }

    static DestinationZone Destination(string name, float x, float z, DestinationZone.DestinationName destination)
    {
        // Tagged Destination, a trigger of radius 5, with its unload point 6 units along x.
        GameObject zone = Obj(name, null, x, z, tag: "Destination");
        Sphere(zone, 5f, true);
        DestinationZone destinationZone = Add<DestinationZone>(zone);
        destinationZone.destiName = destination;
        destinationZone.unloadPoint = Obj("UnloadPoint", zone.transform, 6f).transform;
        return destinationZone;
    }

    /// <summary>Auto and taxi: a passenger to pick up and the zone where they get off.</summary>
    static void PassengerMission(GameSimulationManager game)
    {
        // One passenger bound for the hotel: picked up at z 40 with the Hotel zone at z 80, while
        // the Hospital zone at z 120 is not this passenger's destination.
        game.TargetPassengers = 1;
        VehPassenger passenger = Passenger("Passenger1", null, 0f, 40f, false);
        passenger.myDestination = DestinationZone.DestinationName.Hotel;
        Destination("Hotel", 0f, 80f, DestinationZone.DestinationName.Hotel);
        Destination("Hospital", 0f, 120f, DestinationZone.DestinationName.Hospital);
    }

    static ParkingArea Stop(string name, float z, ParkingArea.ParkingType type, BusPassengers side)
    {
        // Stops sit at x 0 as triggers of radius 5; Passengers links each stop to the group of
        // riders beside it.
        GameObject stop = Obj(name, null, 0f, z);
        Sphere(stop, 5f, true);
        ParkingArea parking = Add<ParkingArea>(stop);
        parking.parkingType = type;
        parking.Passengers = side;
        return parking;
    }

    /// <summary>Bus: riders wait beside the pickup stop; the drop stop lets them off.</summary>
    static void BusMission(GameSimulationManager game)
    {
        // Three riders to carry, matching the three in each group.
        game.TargetBusPassengers = 3;
        // Waiting riders sit at local z -1, 0 and 1 under the group at (5, 40), so at world z 39,
        // 40 and 41.
        BusPassengers waiting = Add<BusPassengers>(Obj("BusStopPassengers", null, 5f, 40f));
        waiting.destinationName = DestinationZone.DestinationName.BusStop;
        waiting.passengers = new[]
        {
            Passenger("Rider1", waiting.transform, 0f, -1f, true),
            Passenger("Rider2", waiting.transform, 0f, 0f, true),
            Passenger("Rider3", waiting.transform, 0f, 1f, true),
        };
        // The pickup stop at z 40 is linked to the waiting group, the drop stop at z 80 to the
        // leaving one.
        Stop("BusStop", 40f, ParkingArea.ParkingType.Pickup, waiting);

        // The drop-side riders reuse the names Rider1 to Rider3, start inactive and all sit at the
        // group's origin (5, 80).
        BusPassengers leaving = Add<BusPassengers>(Obj("DropStopPassengers", null, 5f, 80f));
        leaving.destinationName = DestinationZone.DestinationName.BusStop;
        leaving.passengers = new[]
        {
            Passenger("Rider1", leaving.transform, 0f, 0f, true, false),
            Passenger("Rider2", leaving.transform, 0f, 0f, true, false),
            Passenger("Rider3", leaving.transform, 0f, 0f, true, false),
        };
        Stop("DropStop", 80f, ParkingArea.ParkingType.Drop, leaving);
    }

    /// <summary>Truck: goods wait at the goods stop; the matching destination unloads them.</summary>
    static void GoodsMission(GameSimulationManager game)
    {
        // One load of goods: two crates at local z -0.5 and 0.5 in a pile at (6, 40).
        game.TargetGoods = 1;
        GameObject pile = Obj("GoodsPile", null, 6f, 40f);
        PickupGoods goods = Add<PickupGoods>(pile);
        goods.destinationName = DestinationZone.DestinationName.GoodsUnload;
        goods.truckWidth = 2f;
        goods.goods = new[] { Crate("Crate1", pile.transform, -0.5f), Crate("Crate2", pile.transform, 0.5f) };
        // The goods stop is a Pickup ParkingArea too, so it also gets a rider group, with an empty
        // array rather than null, placed at the pile.
        BusPassengers loadingSide = Add<BusPassengers>(Obj("GoodsStopSide", null, 6f, 40f));
        loadingSide.passengers = new VehPassenger[0];
        Stop("GoodsStop", 40f, ParkingArea.ParkingType.Pickup, loadingSide).Goods = goods;
        // The unload zone carries GoodsUnload, the same name as the pile's destinationName, at (0,
        // 80).
        Destination("GoodsDestination", 0f, 80f, DestinationZone.DestinationName.GoodsUnload);

        GameObject holder = Obj("GoodsArrowHolder", null, 6f, 40f);
        GoodsArrow arrow = Add<GoodsArrow>(holder);
        arrow.Arrow = Obj("Arrow", holder.transform);
    }

    static Rigidbody Crate(string name, Transform pile, float z)
    {
        // Each crate is tagged Goods and solid with radius 0.4, and its Rigidbody is what the
        // goods array holds.
        GameObject crate = Obj(name, pile, 0f, z, tag: "Goods");
        Sphere(crate, 0.4f, false);
        Add<GoodsElement>(crate);
        return Add<Rigidbody>(crate);
    }

    /// <summary>A chain of spawn points along x = 60 and a pool of two traffic cars.</summary>
    static TrafficVehicleController Traffic()
    {
        TrafficVehicleController controller = Add<TrafficVehicleController>(Obj("TrafficController"));
        // The int 256 converts implicitly to a LayerMask that selects VehicleLayer alone.
        LayerMask obstacles = 1 << VehicleLayer;
        List<TrafficVehicleAgent> agents = new List<TrafficVehicleAgent>();
        // A pool of two agent and car pairs, all created inactive.
        for (int i = 1; i <= 2; i++)
        {
            GameObject agentObj = Obj("TrafficAgent" + i, active: false);
            Add<NavMeshAgent>(agentObj).speed = 8f;
            // The agent's trigger (radius 4) is larger than the car body's sphere (radius 1.5).
            Sphere(agentObj, 4f, true);
            TrafficVehicleAgent agent = Add<TrafficVehicleAgent>(agentObj);

            GameObject car = Obj("TrafficCar" + i, active: false);
            TrafficVehicle vehicle = Add<TrafficVehicle>(car);
            GameObject model = Obj("Model", car.transform);
            model.layer = VehicleLayer;
            Add<Rigidbody>(model);
            SphereCollider body = Sphere(model, 1.5f, false);
            List<Transform> wheels = new List<Transform>();
            // Wheel order is FL, FR, RL, RR, so wheels[0] and wheels[1] are the front pair set
            // below.
            foreach (string wheel in new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" })
                wheels.Add(Obj(wheel, model.transform).transform);
            // These fields are set by name through reflection; for a name GetField cannot find it
            // returns null, and the SetValue call then throws NullReferenceException.
            Set(vehicle, "agent", agent);
            Set(vehicle, "vehicle", model);
            // A squared distance of 1 is a distance of 1 unit.
            Set(vehicle, "agentVehicleSqrDistance", 1f);
            Set(vehicle, "agentFollowSpeed", 10f);
            Set(vehicle, "agentRotationSpeed", 5f);
            Set(vehicle, "wheels", wheels);
            Set(vehicle, "frontLeftWheel", wheels[0]);
            Set(vehicle, "frontRightWheel", wheels[1]);
            Set(vehicle, "maxWheelTurnAngle", 30f);
            // Agent and car point at each other; the agent also gets the car's body collider and
            // the obstacle mask.
            Set(agent, "vehicle", vehicle);
            Set(agent, "vehicleCollider", body);
            Set(agent, "obstacleLayers", obstacles);
            agents.Add(agent);
        }
        Set(controller, "trafficVehicleAgents", agents);

        TrafficVehicleSpawnController previous = null;
        // Four spawn points along x 60 at z 0, 40, 80 and 120, each a trigger of radius 3.
        for (int i = 1; i <= 4; i++)
        {
            GameObject point = Obj("SpawnPoint" + i, null, 60f, (i - 1) * 40f);
            Sphere(point, 3f, true);
            TrafficVehicleSpawnController spawn = Add<TrafficVehicleSpawnController>(point);
            Set(spawn, "trafficVehicleController", controller);
            Set(spawn, "playerTag", "Player");
            Set(spawn, "obstacleLayers", obstacles);
            // Neighbours are linked both ways, so SpawnPoint1 has no left neighbour and
            // SpawnPoint4 no right one.
            if (previous != null)
            {
                Set(spawn, "leftSpawnController", previous);
                Set(previous, "rightSpawnController", spawn);
            }
            previous = spawn;
        }
        // FarAway is an empty object 500 units out on both x and z.
        Obj("FarAway", null, 500f, 500f);
        return controller;
    }

    /// <summary>The crocodile, the elephant and a falling object, along x = -60.</summary>
    static void Hazards()
    {
        GameObject croc = Obj("Crocodile", null, -60f, 0f);
        Add<Animation>(croc);
        // The crocodile has two spheres: a solid body of radius 1 and a trigger of radius 8.
        Sphere(croc, 1f, false);
        Sphere(croc, 8f, true);
        Add<Crocodile>(croc).speed = 5f;
        Add<CrocodileZone>(croc);

        GameObject elephant = Obj("Elephant", null, -60f, 50f);
        Add<Animation>(elephant);
        Add<Elephant>(elephant);
        // The zone centred at z 40 with radius 10 reaches z 50, so the elephant stands exactly on
        // its edge.
        GameObject zone = Obj("ElephantZone", null, -60f, 40f);
        Sphere(zone, 10f, true);
        Add<ElephantZone>(zone).ElephantObj = elephant;

        // The falling object, at z 100, is a trigger of radius 3 with an Animator.
        GameObject falling = Obj("FallingObject", null, -60f, 100f);
        Add<Animator>(falling);
        Sphere(falling, 3f, true);
        Add<FallingObjects>(falling);
    }

    /// <summary>The gate, the audience, the jump cameras and the arrows, along x = 100.</summary>
    static void Scenery(Transform canvas, GameObject playerCam)
    {
        GameObject gate = Obj("Gate", null, 100f, 0f);
        Add<Animator>(gate);
        AutoDoor door = Add<AutoDoor>(gate);
        // The six open and close animation names are plain strings.
        door.gate1_OpenAnim = "gate1_open";
        door.gate1_CloseAnim = "gate1_close";
        door.gate2_OpenAnim = "gate2_open";
        door.gate2_CloseAnim = "gate2_close";
        door.grill1_OpenAnim = "grill1_open";
        door.grill1_CloseAnim = "grill1_close";
        // The entry trigger, radius 4, shares the gate's position, is set to GATE1 and is linked
        // to that door.
        GameObject gateTrigger = Obj("GateEntry", null, 100f, 0f);
        Sphere(gateTrigger, 4f, true);
        VehicleEntryDoor entry = Add<VehicleEntryDoor>(gateTrigger);
        entry.doorType = VehicleEntryDoor.DOOR_TYPE.GATE1;
        entry.door = door;

        GameObject audience = Obj("Audience", null, 100f, 40f);
        Renderer crowd = Add<Renderer>(audience);
        AudienceAnimation cheer = Add<AudienceAnimation>(audience);
        Set(cheer, "renderer", crowd);
        Set(cheer, "materialName", "audience");
        // Three 1 × 1 textures named AudienceFrame1 to AudienceFrame3.
        Texture2D[] frames = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        for (int i = 0; i < frames.Length; i++) frames[i].name = "AudienceFrame" + (i + 1);
        Set(cheer, "textures", frames);

        // One inactive jump camera is shared by both triggers: JumpStart at z 80 and JumpEnd at z
        // 120, each a trigger of radius 3.
        GameObject jumpCam = Obj("JumpCamera", active: false);
        Add<Camera>(jumpCam);
        GameObject jumpStart = Obj("JumpStart", null, 100f, 80f);
        Sphere(jumpStart, 3f, true);
        JumpTriggerEnter enter = Add<JumpTriggerEnter>(jumpStart);
        enter.JumpCam = jumpCam;
        enter.PlayerCam = playerCam;
        GameObject jumpEnd = Obj("JumpEnd", null, 100f, 120f);
        Sphere(jumpEnd, 3f, true);
        JumpTriggerExit exit = Add<JumpTriggerExit>(jumpEnd);
        exit.JumpCam = jumpCam;
        exit.PlayerCam = playerCam;

        Add<CarNaviArrowPointer>(Obj("NaviArrow", canvas));
        WayArrow way = Add<WayArrow>(Obj("WayArrows", canvas));
        way.Arrow1 = Add<Image>(Obj("Arrow1", way.transform));
        // Arrow2 sits 100 units left of Arrow1 under the WayArrows object.
        way.Arrow2 = Add<Image>(Obj("Arrow2", way.transform, -100f));
    }
}
