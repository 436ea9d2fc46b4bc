/*
 * Builds minimal machine prefabs in code and spawns them through the real CarController, the way a
 * mission would. NewCar creates a prefab with a Car, a Rigidbody and RCC car physics, and records
 * a CarConfig for it. All configs share one car GUI prefab, built on first use. Part attaches
 * child transforms to the current Prefab by default, so NewCar must run before any Part call that
 * gives no parent. Spawn copies every recorded config into the cars config, builds the GUI and car
 * controller once, and replaces the previous car. Slide and SlideAll send GUI events by tag;
 * Heights and Child read the spawned car's parts by name.
 */
using System;
using System.Collections.Generic;
using Construction;
using UnityEngine;

/// <summary>
/// A mission's scene: the GUI, the car controller with its drive GUI and a config of the test's car
/// prefabs; a machine is spawned and put in a driving mode as a mission does.
/// </summary>
public abstract class MachineScene : SceneTest
{
    /// <summary>
    /// Configs build up over every NewCar call in a test, so one test can register several car
    /// types and spawn each in turn.
    /// </summary>
    private readonly List<CarConfig> configs = new List<CarConfig>();
    private readonly CarsConfig config = ScriptableObject.CreateInstance<CarsConfig>();
    /// <summary>
    /// The order Drill, Tube, Hook is the order SlideAll sends events in and the order Heights
    /// returns values in.
    /// </summary>
    private static readonly string[] Parts = { "Drill", "Tube", "Hook" };
    private GameObject gui;
    protected GameObject Prefab;

    protected static CarController Cars => Singleton<CarController>.Instance;

    // A car prefab: the car, its body, the car physics with its handbrake button.
    protected GameObject NewCar(CarType type)
    {
        Prefab = Host.Prefab(type.ToString());
        Set(Prefab.AddComponent<Car>(), "carType", type);
        Prefab.AddComponent<Rigidbody>();
        Prefab.AddComponent<RCCCarControllerV2>().handbrakeUI = Add<RCCUIController>(Part("Handbrake"));
        // The car GUI is created on the first NewCar call and reused by every later car.
        configs.Add(new CarConfig { carType = type, carPrefab = Prefab, carGuiPrefab = gui ?? (gui = CarGui()) });
        return Prefab;
    }

    private static GameObject CarGui()
    {
        var root = Host.Prefab("CarGui");
        foreach (var mode in new[] { DrivingMode.DriveMode, DrivingMode.WorkMode })
        {
            var panel = new GameObject(mode + "Panel");
            panel.transform.SetParent(root.transform, false);
            // Two ScreenCarsControl components go on the GUI root, one per driving mode, each with
            // its own panel. Only the drive-mode one uses the general drive controls.
            Set(root.AddComponent<ScreenCarsControl>(), "screenMode", mode, "panel", panel, "useGeneralDriveControls", mode == DrivingMode.DriveMode);
        }
        return root;
    }

    protected Transform Part(string name, float x = 0f, float y = 0f, float z = 0f, Transform parent = null)
    {
        var part = new GameObject(name).transform;
        part.SetParent(parent ?? Prefab.transform, false);
        part.localPosition = new Vector3(x, y, z);
        return part;
    }

    protected static T Add<T>(Transform part, params object[] fields) where T : Component
    {
        return Set(part.gameObject.AddComponent<T>(), fields);
    }

    protected static T Set<T>(T target, params object[] fields)
    {
        // Fields are read as name and value pairs, so the array must have an even length.
        for (var i = 0; i < fields.Length; i += 2)
        {
            Host.Set(target, (string)fields[i], fields[i + 1]);
        }
        return target;
    }

    // Clears the last car, spawns this one at the origin and runs its first frame.
    protected GameObject Spawn(CarType type, DrivingMode mode = DrivingMode.WorkMode)
    {
        // The config array is refreshed on every spawn, so cars registered after the first spawn
        // can be found.
        config.cars = configs.ToArray();
        // The GUI, drive GUI and car controller are built only when no CarController is awake yet,
        // so later spawns in the same test reuse them.
        if (!Singleton<CarController>.IsAwake)
        {
            Host.Build(() =>
            {
                new GameObject("GUI").AddComponent<GUIController>();
                var driveGui = Set(new GameObject("DriveGui").AddComponent<DriveGui>(), "generalGui", new GameObject("GeneralGui"));
                Set(new GameObject("Cars").AddComponent<CarController>(), "carsConfig", config, "driveGui", driveGui);
            });
        }
        Cars.ClearCar();
        Cars.SpawnCar(type, new GameObject("SpawnPoint").transform);
        Cars.SetDrivingMode(mode);
        // One 0.02 s frame runs after spawning and setting the mode, so the controllers have
        // started before the test sends input.
        Host.Frame(0.02f);
        return Cars.CurrentCar.gameObject;
    }

    protected static void Slide(string tag, float value)
    {
        Singleton<GUIController>.Instance.OnGuiEvent(tag, value);
    }

    protected static void SlideAll(float value)
    {
        Array.ForEach(Parts, n => Slide(n, value));
    }

    protected static float[] Heights(GameObject car)
    {
        return Array.ConvertAll(Parts, n => Child(car, n).localPosition.y);
    }

    protected static void RunUntil(Func<bool> done)
    {
        // Stops after at most 1000 frames of 0.02 s, which is 20 s, without failing. The caller's
        // next assertion catches a condition that never became true.
        for (var i = 0; i < 1000 && !done(); i++)
        {
            Host.Frame(0.02f);
        }
    }

    protected static Transform Child(GameObject car, string name)
    {
        // Inactive children are searched too. The result is null when no part has that name, which
        // a test uses to see a binder gone from the car.
        return Array.Find(car.GetComponentsInChildren<Transform>(true), t => t.name == name);
    }

    // A drill rig prefab: in its tower the tube at 5, the drill at 0, the hook at 8; min is their low limit.
    protected void Rig(CarType type, float min = 0f, float drillSpeed = 4f)
    {
        NewCar(type);
        var tower = Part("Tower");
        Transform tube = Part("Tube", 0f, 5f, 0f, tower), drill = Part("Drill", 0f, 0f, 0f, tower);
        var rig = Prefab.AddComponent(type == CarType.PileDriver ? typeof(PileDriverTowerControl) : typeof(DrillCarControl));
        Set(rig, "drill", drill, "tube", tube, "hook", Part("Hook", 0f, 8f, 0f, tower), "towerModel", tower,
            "DrillTagEvent", "Drill", "TubeTagEvent", "Tube", "HookTagEvent", "Hook", "CraneTowerRotateAxis", "Tower",
            "leftTrack", new Material(), "rightTrack", new Material(), "hydraulicSound", Add<AudioSource>(Part("Sound")),
            "drillMark", Part("DrillMark", 0f, 0f, 0f, drill), "tubeMark", Part("TubeMark", 0f, 0f, 0f, tube),
            "DRILL_MIN_POSITION", min, "TUBE_MIN_POSITION", min, "HOOK_MIN_POSITION", min, "DRILL_SPEED", drillSpeed);
    }

    protected class Near : IEqualityComparer<float>
    {
        /// <summary>
        /// Two floats match when they differ by less than 0.001. GetHashCode returns 0 for every
        /// value, so values that count as equal always share a hash.
        /// </summary>
        public bool Equals(float a, float b) => Math.Abs(a - b) < 1e-3f;

        public int GetHashCode(float value) => 0;
    }
}
