/*
 * Builds construction-machine test scenes from bare GameObjects and runs them through Host.
 * Helpers make parented parts, content loads, hidden content storages and delivery zones, and fill
 * component fields through Host.Set. Machine adds each car and GUI prefab to configs. The first
 * Spawn builds the shared GUI, camera, ground and CarController around a CarsConfig of those
 * entries, and every Spawn then places a car and runs one frame. Tests steer the car through Host
 * axes and GUIController events, then read transforms, storages and Deliveries lists.
 */
using System.Collections.Generic;
using Construction;
using UnityEngine;

// A mission's scene around CarController, whose CarsConfig holds the machines made before the first Spawn.
public abstract class CarScene : SceneTest
{
    private readonly List<CarConfig> configs = new List<CarConfig>();
    protected CarController Cars;
    protected GameObject GeneralGui;
    protected Camera MainCamera;

    /// <summary>
    /// Takes fields as name, value pairs. A name slot holding a non-string fails the cast, and an
    /// odd count makes the last fields[i + 1] throw IndexOutOfRangeException.
    /// </summary>
    protected static void Set(object target, params object[] fields)
    {
        for (var i = 0; i < fields.Length; i += 2)
        {
            Host.Set(target, (string)fields[i], fields[i + 1]);
        }
    }

    protected static T Get<T>(object target, string field) => Host.Get<T>(target, field);

    /// <summary>
    /// SetParent with false keeps local values, and the position is set afterwards, so x, y and z
    /// are offsets from the parent. A null parent gives a root object at those world coordinates.
    /// </summary>
    protected static GameObject Part(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    protected static Content Load(Transform parent, ContentType type, int parts = 0, int shown = 0)
    {
        var go = Part(type.ToString(), parent);
        var all = new PartOfContent[parts];
        for (var i = 0; i < parts; i++)
        {
            all[i] = Part("Part", go.transform).AddComponent<PartOfContent>();
            // Children with an index below shown are active: parts 3 with shown 1 gives one
            // visible part and two hidden ones.
            all[i].gameObject.SetActive(i < shown);
        }

        var content = go.AddComponent<Content>();
        Set(content, "contentType", type, "allContent", all);
        return content;
    }

    protected static VisualContentStorage Storage(GameObject go, ContentType type, int parts = 0)
    {
        Load(go.transform, type, parts).gameObject.SetActive(false);
        var storage = go.AddComponent<VisualContentStorage>();
        // The load was deactivated just above, so GetComponentsInChildren needs its true argument
        // to find it. Any other Content already under go lands in contentVisuals too.
        Set(storage, "contentVisuals", go.GetComponentsInChildren<Content>(true));
        return storage;
    }

    /// <summary>
    /// The returned Deliveries is the listener registered on the zone, so a test reads what the
    /// zone received from its Types.
    /// </summary>
    protected static Deliveries Zone(float x, float y, float z, float size = 1)
    {
        var go = Part("Zone", null, x, y, z);
        Box(go, size, true);
        var deliveries = new Deliveries();
        go.AddComponent<UnloadingContentZone>().AddReceiveListener(deliveries);
        return deliveries;
    }

    // A car prefab with its floor point 1 below, and its GUI: drive (with the general controls) and work screens.
    protected GameObject Machine(CarType type)
    {
        var root = Host.Prefab(type.ToString());
        var floor = Part("Floor", root.transform, 0, -1);
        var brake = Part("Handbrake", root.transform).AddComponent<RCCUIController>();
        Set(root.AddComponent<Car>(), "carType", type, "floorTransform", floor.transform);
        root.AddComponent<RCCCarControllerV2>().handbrakeUI = brake;
        root.AddComponent<Rigidbody>();
        var gui = Host.Prefab(type + "Gui");
        foreach (var mode in new[] { DrivingMode.DriveMode, DrivingMode.WorkMode })
        {
            var panel = Part(mode.ToString(), gui.transform);
            panel.SetActive(false);
            // mode == 0 uses C#'s conversion of the literal zero to the enum, so only the
            // zero-valued mode gets useGeneralDriveControls.
            Set(gui.AddComponent<ScreenCarsControl>(), "screenMode", mode, "panel", panel, "useGeneralDriveControls", mode == 0);
        }

        configs.Add(new CarConfig { carType = type, carPrefab = root, carGuiPrefab = gui });
        return root;
    }

    // Spawns at (0, 3, 0), so that it drops onto the ground at 0 (floor point), as a mission does.
    protected Car Spawn(CarType type, DrivingMode mode = DrivingMode.DriveMode, bool blocked = false)
    {
        // Built once per test object, since xUnit makes a new one for each test. Later calls reuse
        // Cars, the camera and the config made here.
        if (Cars == null)
        {
            var config = ScriptableObject.CreateInstance<CarsConfig>();
            config.cars = configs.ToArray();
            Host.Build(() =>
            {
                Add<GUIController>("GUI");
                GeneralGui = new GameObject("GeneralGui");
                var driveGui = Add<DriveGui>("DriveGui");
                Host.Set(driveGui, "generalGui", GeneralGui);
                MainCamera = Add<Camera>("Camera");
                MainCamera.tag = "MainCamera";
                MainCamera.gameObject.AddComponent<RCCCarCamera>();
                MainCamera.gameObject.AddComponent<RCCCameraOrbit>();
                MainCamera.gameObject.AddComponent<RCCCamManager>();
                Box(Part("Ground", null, 0, -100), 200, false);
                Cars = Add<CarController>("Cars");
                Set(Cars, "carsConfig", config, "driveGui", driveGui, "mainCamera", MainCamera);
            });
        }

        Cars.SpawnCar(type, Part("SpawnPoint", null, 0, 3).transform);
        Cars.SetDrivingMode(mode, blocked);
        // This 0.02 s frame counts toward any timing a test measures afterwards, such as the
        // two-second handbrake.
        Host.Frame(0.02f);
        return Cars.CurrentCar;
    }

    /// <summary>
    /// The axis returns to 0 afterwards, so later steps run without it.
    /// </summary>
    protected static void Hold(string axis, float value, float seconds)
    {
        Host.SetAxis(axis, value);
        Host.Run(seconds);
        Host.SetAxis(axis, 0);
    }

    protected static void Gui(string tag, float value) => GUIController.Instance.OnGuiEvent(tag, value);

    /// <summary>
    /// Ends at 0.5. SlidersHaveADeadBand finds 0.4 still, while 0.39 and 0.61 move.
    /// </summary>
    protected static void Slide(string tag, float value, float seconds)
    {
        Gui(tag, value);
        Host.Run(seconds);
        Gui(tag, 0.5f);
    }

    // The turn about the parent's x axis, front up, to 3 decimals.
    protected static float Pitch(Transform t)
    {
        var forward = t.localRotation * Vector3.forward;
        // Only the y and z of the rotated forward vector count, so the result lies between -180
        // and 180. For example, Quaternion.Euler(-30, 0, 0) turns forward to (0, 0.5, 0.866), and
        // Atan2 gives 30.
        return (float)System.Math.Round(System.Math.Atan2(forward.y, forward.z) * 180 / System.Math.PI, 3);
    }

    /// <summary>
    /// The scoop sits 1 up and 3 ahead of the root (small arm 2, scoop 1 more). Only the arm,
    /// small-arm and scoop axis names are set here, though tests also drive ExcavatorHorizontal and
    /// ExcavatorMovingVertical.
    /// </summary>
    protected GameObject Excavator()
    {
        var root = Machine(CarType.Excavator);
        var tower = Part("Tower", root.transform);
        var arm = Part("Arm", tower.transform, 0, 1);
        var small = Part("SmallArm", arm.transform, 0, 0, 2);
        var scoop = Part("Scoop", small.transform, 0, 0, 1);
        Box(scoop, 1, true);
        Storage(scoop, ContentType.Ground);
        Set(scoop.AddComponent<ExcavatorScoop>(), "groundParticle", scoop.AddComponent<ParticleSystem>());
        Set(root.AddComponent<ExcavatorController>(), "holeArm", arm.transform, "smallArm", small.transform,
            "scoop", scoop.transform, "tower", tower.transform, "leftTrack", new Material(), "rightTrack", new Material(),
            "armInputAxis", "Arm", "smallArmInputAxis", "SmallArm", "scoopInputAxis", "Scoop",
            "hydraulicSound", root.AddComponent<AudioSource>());
        return root;
    }

    /// <summary>
    /// The hook hangs 1 below a trolley that is 10 up and 5 out. The root's LineRenderer is the
    /// cable the tests check between hookBase and hook.
    /// </summary>
    protected GameObject CraneTower()
    {
        var root = Machine(CarType.CraneTower);
        var tower = Part("Tower", root.transform);
        var trolley = Part("Trolley", tower.transform, 0, 10, 5);
        var hook = Part("Hook", trolley.transform, 0, -1);
        Box(hook, 1, true);
        Storage(hook, ContentType.Panel);
        hook.AddComponent<Hook>();
        root.AddComponent<LineRenderer>();
        Set(root.AddComponent<CraneTowerControl>(), "towerModel", tower.transform, "hookBase", trolley.transform,
            "hook", hook.transform, "CraneTowerRotateAxis", "Tower", "HookBaseEventTag", "Trolley", "HookEventTag", "TowerHook",
            "hydraulicSound", root.AddComponent<AudioSource>());
        return root;
    }

    /// <summary>
    /// Keeps each received type in arrival order, duplicates included, so Types.Count is the number
    /// of deliveries.
    /// </summary>
    protected sealed class Deliveries : IContentReceiveListener
    {
        public readonly List<ContentType> Types = new List<ContentType>();

        public void OnContentReceive(ContentType contentType)
        {
            Types.Add(contentType);
        }
    }
}
