/*
 * Builds the menu and game scenes in code, along with the prefabs and configs they share, and
 * keeps what it creates in static fields so a driver can reach it. Register must run first: it
 * builds the prefabs and the car and contract configs, then registers BuildMenu and BuildGame,
 * which run when their scene loads and set the scene fields. Objects are made through Child, Box,
 * Ui and AddScreen, and component fields are filled by name through Host.Set. The positions are
 * chosen to fit together: spawn, navigation points, reach zone, pile and dump zone all lie along
 * the z axis within 50 m.
 */
using System.Collections.Generic;
using Construction;
using GM.Localization;
using UnityEngine;
using UnityEngine.UI;
using GameScreen = Construction.Screen;

/// <summary>
/// The game's two scenes and the prefabs they use, built in code as the scene files would hold them.
/// Register builds the prefabs and registers the scenes; each scene build sets the fields below.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The one contract's id, used by its prefab, its config, its missions config and the story's
    /// ContractFinishedCondition, so all four agree.
    /// </summary>
    public const int ContractId = 0;
    public const int Reward = 300000;
    public const int BulldozerCost = 150000;

    /// <summary>
    /// Built once by Register and shared by both scenes.
    /// </summary>
    public static CarsConfig Cars;
    public static GameObject Contract, Excavator, ExcavatorGui, ShopButton, Marker, Arrow;
    public static Button ChoiceButton;
    public static ContractsConfig ContractsConfig;

    // Menu scene.
    public static GUIController Gui;
    public static StoryUI Dialog;
    public static Text DialogText;
    public static StoryController Story;
    public static Shop Shop;
    public static ScreenShop ShopWindow;
    public static ScreenContracts Contracts;
    public static GameObject MissionsPopup;
    public static Garage Garage;

    // Game scene (Gui too).
    public static MissionController Missions;
    public static CarController CarController;
    public static NavigationController Navigation;
    public static Camera MainCamera;
    public static GameObject Billboard;
    public static ScreenMissionText Briefing;
    public static Text BriefingCaption, BriefingText, StepsText, PauseName, PauseText;
    public static ScreenInfo Info;
    public static ScreenVictory Victory;
    public static ScreenLose Lose;
    public static ScreenAutoComplete AutoComplete;
    public static ScreenContractCompleted Completed;
    public static ScreenLoading Loading;
    public static ScreenPause Pause;
    public static ScreenMap Map;
    public static Image CarMarker, TargetMarker;

    public static void Register()
    {
        // Marker and Arrow are handed to the NavigationController in BuildGame.
        Marker = Host.Prefab("Marker");
        Arrow = Host.Prefab("Arrow");
        Arrow.AddComponent<NavigationArrow>();
        ExcavatorGui = BuildCarGui();
        Excavator = BuildExcavator();
        ShopButton = BuildShopButton();
        ChoiceButton = BuildChoiceButton();
        // Only the excavator entry has a car prefab and a GUI prefab, so it is the only car a
        // mission can spawn; the other entries give the shop and garage their rows. The prefabs
        // are built above so these configs can refer to them.
        Cars = ScriptableObject.CreateInstance<CarsConfig>();
        Cars.cars = new[]
        {
            new CarConfig { carType = CarType.Truck, name = "car.truck", cost = 100000, sprite = new Sprite() },
            new CarConfig { carType = CarType.Excavator, name = "car.excavator", cost = 120000, sprite = new Sprite(), carPrefab = Excavator, carGuiPrefab = ExcavatorGui },
            new CarConfig { carType = CarType.CraneTower, name = "car.craneTower", cost = 200000, sprite = new Sprite() },
            new CarConfig { carType = CarType.Bulldozer, name = "car.bulldozer", cost = BulldozerCost, sprite = new Sprite() },
        };
        // One mission, so BuildContract makes a single Mission1 child.
        Contract = BuildContract(ContractId, Reward, 1);
        var missions = ScriptableObject.CreateInstance<MissionsConfig>();
        missions.contractId = ContractId;
        // The config names the car type as text, while the Mission component in the prefab holds
        // CarType.Excavator.
        missions.missions = new List<MissionConfig> { new MissionConfig { carType = "Excavator" } };
        ContractsConfig = ScriptableObject.CreateInstance<ContractsConfig>();
        ContractsConfig.contracts = new[]
        {
            new ContractConfig { id = ContractId, contractName = "The pit by the road", prefab = Contract, missionsConfig = missions },
        };
        // The builders are only registered here and run later, when their scene loads, so they can
        // use every field set above.
        Host.RegisterScene(GameManager.MENU_SCENE_NAME, BuildMenu);
        Host.RegisterScene(GameManager.GAME_SCENE_NAME, BuildGame);
    }

    /// <summary>
    /// A contract prefab whose missions each spawn the excavator, send it to a reach zone and then
    /// have it fill an unloading zone twice from a dirt pile beside it.
    /// </summary>
    public static GameObject BuildContract(int id, int reward, int missions)
    {
        var root = Host.Prefab("Contract" + id);
        var contract = root.AddComponent<Contract>();
        Host.Set(contract, "id", id);
        Host.Set(contract, "reward", reward);
        // Billboard is the name BuildGame gives a scene object, so this entry matches it.
        Host.Set(contract, "disableObjects", new[] { "Billboard" });
        for (var i = 0; i < missions; i++)
        {
            var go = Child(root, "Mission" + (i + 1));
            // Layout of each mission: spawn at z 0 and 1 m up; reach zone at z 40 whose 6 m
            // trigger covers z 37 to 43; pile at z 46 covering z 44.5 to 47.5; dump zone at x 6, z
            // 40. From the reach zone the pile lies 6 m ahead and the dump zone 6 m to the side.
            var spawn = Child(go, "Spawn", 0, 1, 0);
            var reach = Child(go, "ReachZone", 0, 1, 40);
            Box(reach, 6, true);
            var pile = Child(go, "Pile", 0, 0.5f, 46);
            Box(pile, 3, true);
            var parts = new List<PartOfContent>();
            // Three parts stacked 0.3 m apart, at local y 0, 0.3 and 0.6, make up the pile's
            // content.
            for (var p = 0; p < 3; p++)
            {
                parts.Add(Child(pile, "Part" + p, 0, p * 0.3f, 0).AddComponent<PartOfContent>());
            }
            var dirt = pile.AddComponent<Content>();
            Host.Set(dirt, "contentType", ContentType.Ground);
            Host.Set(dirt, "allContent", parts.ToArray());
            var dump = Child(go, "Dump", 6, 1.5f, 40);
            Box(dump, 3, true);
            var zone = dump.AddComponent<UnloadingContentZone>();

            var mission = go.AddComponent<Mission>();
            // Only the first mission gets description keys, built from the id: for id 0 these are
            // contract0.missionDesc1 and contract0.missionDesc2. Later missions get an empty
            // array.
            Host.Set(mission, "missionDescription", i == 0 ? new[] { "contract" + id + ".missionDesc1", "contract" + id + ".missionDesc2" } : new string[0]);
            Host.Set(mission, "carType", CarType.Excavator);
            Host.Set(mission, "carSpawnPoint", spawn.transform);
            Host.Set(mission, "initDriveMode", DrivingMode.DriveMode);
            // Two task children are created in this order: reach the zone, counted as one step,
            // then fill the dump zone, counted as two steps (one per load).
            var taskReach = Child(go, "TaskReach").AddComponent<TaskReach>();
            Host.Set(taskReach, "stepsCount", 1);
            Host.Set(taskReach, "isNeedStepsText", true);
            Host.Set(taskReach, "targetPoint", reach.transform);
            Host.Set(taskReach, "reachZone", reach.AddComponent<ReachZone>());
            var taskFill = Child(go, "TaskFillContent").AddComponent<TaskFillContent>();
            Host.Set(taskFill, "stepsCount", 2);
            Host.Set(taskFill, "isNeedStepsText", true);
            Host.Set(taskFill, "zones", new[] { zone });
        }

        return root;
    }

    private static GameObject BuildExcavator()
    {
        var root = Host.Prefab("Excavator");
        root.tag = "Player";
        var floor = Child(root, "Floor");
        var handbrake = Child(root, "Handbrake").AddComponent<RCCUIController>();
        // The digging parts are nested so each one moves with the part above it. The tower is 2 m
        // up, the arm 1 m ahead of it, the small arm 2.5 m further, and the scoop another 2.5 m
        // ahead and 1 m down, which puts the scoop at local (0, 1, 6) of the car.
        var tower = Child(root, "Tower", 0, 2, 0);
        var arm = Child(tower, "Arm", 0, 0, 1);
        var smallArm = Child(arm, "SmallArm", 0, 0, 2.5f);
        var scoop = Child(smallArm, "Scoop", 0, -1, 2.5f);
        // The load starts hidden and has no parts; it is the only visual handed to the scoop's
        // storage.
        var load = Child(scoop, "Load");
        var loadContent = load.AddComponent<Content>();
        Host.Set(loadContent, "contentType", ContentType.Ground);
        Host.Set(loadContent, "allContent", new PartOfContent[0]);
        load.SetActive(false);
        var dust = Child(scoop, "Dust").AddComponent<ParticleSystem>();
        Box(scoop, 1.5f, true);
        var storage = scoop.AddComponent<VisualContentStorage>();
        Host.Set(storage, "contentVisuals", new[] { loadContent });
        scoop.AddComponent<ExcavatorScoop>().groundParticle = dust;

        root.AddComponent<Rigidbody>();
        // The body box is 3 by 2 by 5 m, and with its center raised to 1.5 m it spans local y 0.5
        // to 2.5. The size 1 passed to Box is overwritten.
        Box(root, 1, false).size = new Vector3(3, 2, 5);
        root.GetComponent<Collider>().center = new Vector3(0, 1.5f, 0);
        var car = root.AddComponent<Car>();
        Host.Set(car, "carType", CarType.Excavator);
        Host.Set(car, "carContentStorage", storage);
        Host.Set(car, "floorTransform", floor.transform);
        root.AddComponent<RCCCarControllerV2>().handbrakeUI = handbrake;
        var controller = root.AddComponent<ExcavatorController>();
        Host.Set(controller, "holeArm", arm.transform);
        Host.Set(controller, "smallArm", smallArm.transform);
        Host.Set(controller, "scoop", scoop.transform);
        Host.Set(controller, "tower", tower.transform);
        Host.Set(controller, "leftTrack", new Material());
        Host.Set(controller, "rightTrack", new Material());
        Host.Set(controller, "armInputAxis", "ExcavatorArm");
        Host.Set(controller, "smallArmInputAxis", "ExcavatorSmallArm");
        Host.Set(controller, "scoopInputAxis", "ExcavatorScoop");
        Host.Set(controller, "hydraulicSound", root.AddComponent<AudioSource>());
        return root;
    }

    // The excavator's controls: one ScreenCarsControl per driving mode, each with its panel.
    private static GameObject BuildCarGui()
    {
        var root = Host.Prefab("ExcavatorGui");
        // Both ScreenCarsControl components sit on the same root. Their Show and Hide toggle only
        // their own panel, so switching modes never hides the shared root. The general drive
        // controls are used only in DriveMode.
        foreach (var mode in new[] { DrivingMode.DriveMode, DrivingMode.WorkMode })
        {
            var panel = Child(root, mode + "Panel");
            panel.SetActive(false);
            var screen = root.AddComponent<ScreenCarsControl>();
            Host.Set(screen, "screenMode", mode);
            Host.Set(screen, "panel", panel);
            screen.useGeneralDriveControls = mode == DrivingMode.DriveMode;
        }

        return root;
    }

    private static GameObject BuildShopButton()
    {
        var root = Host.Prefab("ShopItemButton");
        var button = root.AddComponent<ShopItemButton>();
        // The lock image and the purchase-needed image start hidden; the driver reads the lock
        // image's active state to tell whether an item is locked.
        Ui<Image>(button, "lockImage").gameObject.SetActive(false);
        Ui<Image>(button, "itemImage");
        Ui<Image>(button, "needPurchaseImage").gameObject.SetActive(false);
        Ui<Button>(button, "itemButton");
        Ui<Text>(button, "caption");
        Ui<Text>(button, "costText");
        return root;
    }

    // A contract's or a mission's button in the contract choice: a caption, and a hidden image
    // that marks a finished contract.
    private static Button BuildChoiceButton()
    {
        // The root gets no Image of its own. That way ScreenContracts'
        // GetComponentInChildren<Image> finds the Finished child and GetComponentInChildren<Text>
        // finds Caption. The same prefab serves both the contract list and the missions popup.
        var root = Host.Prefab("ChoiceButton");
        Child(root, "Caption").AddComponent<Text>();
        Child(root, "Finished").AddComponent<Image>().gameObject.SetActive(false);
        return root.AddComponent<Button>();
    }

    private static void BuildMenu()
    {
        new GameObject("Localization").AddComponent<LocalizationService>();
        new GameObject("GameManagerCreator").AddComponent<GameManagerCreator>();
        Gui = new GameObject("GUI").AddComponent<GUIController>();
        Dialog = AddScreen<StoryUI>();
        DialogText = Ui<Text>(Dialog, "messageText");
        Ui<Image>(Dialog, "npcImage");
        // One portrait for each NPC the two story steps use, First and Second.
        Host.Set(Dialog, "npcs", new[]
        {
            new StoryNpcInfo { npc = StoryNpc.First, image = new Sprite() },
            new StoryNpcInfo { npc = StoryNpc.Second, image = new Sprite() },
        });

        // Step 0 welcomes the player and unlocks the bulldozer for sale; step 1 waits for the
        // first contract to be finished and pays a bonus.
        Story = new GameObject("Story").AddComponent<StoryController>();
        var welcome = Step(StoryEvent.AppStart, StoryNpc.First, "story.welcome");
        Host.Set(welcome.gameObject.AddComponent<CarUnlockAction>(), "unlockCars", new[] { CarType.Bulldozer });
        var bonus = Step(StoryEvent.StoryDialogEnd, StoryNpc.Second, "story.firstContract");
        Host.Set(bonus.gameObject.AddComponent<ContractFinishedCondition>(), "contractId", ContractId);
        Host.Set(bonus.gameObject.AddComponent<ChangeMoneyAction>(), "money", 50000);

        // The shop window and contract choice are screens; they and the garage are hidden until
        // the player opens them.
        ShopWindow = AddScreen<ScreenShop>();
        // The Shop sits on the shop window's object and reads the same cars config that the game
        // scene's CarController gets.
        Shop = ShopWindow.gameObject.AddComponent<Shop>();
        Host.Set(Shop, "cars", Cars);
        Host.Set(ShopWindow, "shop", Shop);
        Host.Set(ShopWindow, "buttonPrefab", ShopButton.GetComponent<ShopItemButton>());
        Contracts = AddScreen<ScreenContracts>();
        Host.Set(Contracts, "contractsConfig", ContractsConfig);
        Host.Set(Contracts, "contractPrefab", ChoiceButton);
        // Contract buttons go under List and mission buttons under MissionsPopup. Because these
        // are separate children, ScreenContracts clearing one list leaves the other list's buttons
        // in place.
        Host.Set(Contracts, "contractsList", Child(Contracts.gameObject, "List").transform);
        Host.Set(Contracts, "missionPrefab", ChoiceButton);
        MissionsPopup = Child(Contracts.gameObject, "MissionsPopup");
        // The popup stays hidden until OnContractClick fills it and activates it.
        MissionsPopup.SetActive(false);
        Host.Set(Contracts, "missionsPopup", MissionsPopup);
        // ScreenContracts.OnMissionClick shows a ScreenLoading before the scene change, so the
        // menu needs one too.
        AddScreen<ScreenLoading>();
        Garage = new GameObject("Garage").AddComponent<Garage>();
        var models = new List<CarInGarage>();
        // One garage model per car config, named from the type, such as ExcavatorModel. The garage
        // starts hidden and the driver activates it.
        foreach (var config in Cars.cars)
        {
            models.Add(new CarInGarage { type = config.carType, carModel = Child(Garage.gameObject, config.carType + "Model") });
        }
        Host.Set(Garage, "cars", models.ToArray());
        Garage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each step is a child of the Story object, named after its message key, with no blocked tags;
    /// the caller adds conditions and actions to its object.
    /// </summary>
    private static StoryStep Step(StoryEvent storyEvent, StoryNpc npc, string message)
    {
        var step = Child(Story.gameObject, "Step " + message).AddComponent<StoryStep>();
        Host.Set(step, "storyEvent", storyEvent);
        Host.Set(step, "storyNpc", npc);
        Host.Set(step, "npcMessage", message);
        Host.Set(step, "blockedTags", new string[0]);
        return step;
    }

    private static void BuildGame()
    {
        // The ground box is 400 by 100 by 400 m, centered 50 m down, so its top is at y 0, just
        // under the spawn point at y 1. The size 100 passed to Box is overwritten.
        var ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0, -50, 0);
        Box(ground, 100, false).size = new Vector3(400, 100, 400);
        // Named Billboard to match the contract's disableObjects entry.
        Billboard = new GameObject("Billboard");
        Missions = new GameObject("MissionController").AddComponent<MissionController>();

        // Tagged MainCamera, the tag that Unity's Camera.main looks for.
        MainCamera = new GameObject("MainCamera").AddComponent<Camera>();
        MainCamera.gameObject.tag = "MainCamera";
        MainCamera.gameObject.AddComponent<RCCCarCamera>();
        MainCamera.gameObject.AddComponent<RCCCameraOrbit>();
        MainCamera.gameObject.AddComponent<RCCCamManager>();
        var driveGui = new GameObject("DriveGui").AddComponent<DriveGui>();
        Host.Set(driveGui, "generalGui", Child(driveGui.gameObject, "GeneralControls"));
        CarController = new GameObject("CarController").AddComponent<CarController>();
        Host.Set(CarController, "carsConfig", Cars);
        Host.Set(CarController, "driveGui", driveGui);
        Host.Set(CarController, "mainCamera", MainCamera);

        // The road from the spawn point to the reach zone, linked both ways.
        Navigation = new GameObject("Navigation").AddComponent<NavigationController>();
        Host.Set(Navigation, "markerPrefab", Marker);
        Host.Set(Navigation, "arrowPrefab", Arrow);
        var points = new NavPoint[3];
        for (var i = 0; i < points.Length; i++)
        {
            // Three 4 m trigger points at z 0, 20 and 40 lead from the spawn point to the reach
            // zone. The links form the chain 0–1–2, so each end has one neighbour and the middle
            // point has two.
            points[i] = Child(Navigation.gameObject, "NavPoint" + i, 0, 0, 20 * i).AddComponent<NavPoint>();
            Box(points[i].gameObject, 4, true);
        }
        for (var i = 0; i < points.Length; i++)
        {
            points[i].navLinks = i == 0 ? new[] { points[1] } : i == 1 ? new[] { points[0], points[2] } : new[] { points[1] };
        }

        // A top-down orthographic map camera placed 100 m up over z 20 and turned 90 degrees to
        // look down. With size 50 on a square texture it shows 100 m each way, from z -30 to 70,
        // which covers the whole route. It renders into a 512 by 512 texture that the map screen's
        // image shows at 256 by 256.
        var mapCamera = new GameObject("MapCamera").AddComponent<Camera>();
        mapCamera.orthographic = true;
        mapCamera.orthographicSize = 50;
        mapCamera.transform.position = new Vector3(0, 100, 20);
        mapCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
        mapCamera.targetTexture = new RenderTexture(512, 512, 16);

        // Each scene gets its own GUIController, so this reassigns the Gui field the menu had set.
        Gui = new GameObject("GUI").AddComponent<GUIController>();
        Briefing = AddScreen<ScreenMissionText>();
        BriefingText = Ui<Text>(Briefing, "missionDescText");
        BriefingCaption = Ui<Text>(Briefing, "missionCaptionText");
        Info = AddScreen<ScreenInfo>();
        // StepsText is the info screen's current-task text, which the driver prints after each
        // step.
        StepsText = Ui<Text>(Info, "currentText");
        Victory = AddScreen<ScreenVictory>();
        Lose = AddScreen<ScreenLose>();
        AutoComplete = AddScreen<ScreenAutoComplete>();
        Completed = AddScreen<ScreenContractCompleted>();
        // ScreenAutoComplete.OnMenuClick shows a ScreenLoading before leaving, so the game scene
        // needs one as well.
        Loading = AddScreen<ScreenLoading>();
        Pause = AddScreen<ScreenPause>();
        PauseName = Ui<Text>(Pause, "missionName");
        PauseText = Ui<Text>(Pause, "missionText");
        Ui<Button>(Pause, "debugButtonNext");
        Ui<Button>(Pause, "debugButtonLast");
        Map = AddScreen<ScreenMap>();
        Host.Set(Map, "mapCamera", mapCamera);
        CarMarker = Ui<Image>(Map, "userMarker");
        TargetMarker = Ui<Image>(Map, "targetMarker");
        var mapImage = Ui<RawImage>(Map, "mapImage");
        mapImage.texture = mapCamera.targetTexture;
        mapImage.rectTransform.sizeDelta = new Vector2(256, 256);
        var debug = Child(Gui.gameObject, "InfoDebug").AddComponent<InfoDebug>();
        debug.contructText = Child(debug.gameObject, "Contract").AddComponent<Text>();
        debug.missionText = Child(debug.gameObject, "Mission").AddComponent<Text>();
    }

    /// <summary>
    /// The child is deactivated before the component is added, so the screen's Awake and OnEnable
    /// wait until Screen.Show activates it.
    /// </summary>
    private static T AddScreen<T>() where T : GameScreen
    {
        var go = Child(Gui.gameObject, typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // A child UI element, set into the owner's field of that name.
    private static T Ui<T>(Component owner, string field) where T : Component
    {
        var element = Child(owner.gameObject, field).AddComponent<T>();
        Host.Set(owner, field, element);
        return element;
    }

    /// <summary>
    /// SetParent keeps local values and localPosition is set afterwards, so x, y and z are always
    /// relative to the parent; for example, Dump sits at (6, 1.5, 40) inside its mission object.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The collider is a cube with the given edge. Callers that need another shape overwrite size
    /// afterwards, as the excavator body and the ground do.
    /// </summary>
    private static Collider Box(GameObject go, float size, bool trigger)
    {
        var collider = go.AddComponent<Collider>();
        collider.size = new Vector3(size, size, size);
        collider.isTrigger = trigger;
        return collider;
    }
}
