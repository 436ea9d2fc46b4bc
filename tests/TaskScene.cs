using Construction;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mission scene: the GUI (ScreenInfo with its counter, a hidden ScreenLose), a main camera and a
/// Mission whose tasks are its children; with a car type, a CarController whose config holds a car
/// prefab (Car, Rigidbody, Collider, tag "Player") and its GUI prefab (one ScreenCarsControl).
/// </summary>
public abstract class TaskScene : SceneTest
{
    protected Mission Mission;
    protected Text Counter;
    protected Camera Cam;
    protected GameObject CarPrefab;
    protected bool? Result;

    protected TaskScene()
    {
        MissionController.selectContractPrefab = null;
        WaldingMachineControl.instance = null;
    }

    protected static Car Car => Singleton<CarController>.Instance.CurrentCar;

    protected static bool Lost => Singleton<GUIController>.Instance.FindScreen<ScreenLose>().gameObject.activeSelf;

    // Inside Host.Build.
    protected void Scene(CarType carType = CarType.None)
    {
        var gui = Add<GUIController>("GUI");
        var info = Add<ScreenInfo>("ScreenInfo", gui.transform);
        info.currentText = Counter = Add<Text>("Counter", info.transform);
        Add<ScreenLose>("ScreenLose", gui.transform).gameObject.SetActive(false);
        Cam = Add<Camera>("MainCamera");
        Cam.gameObject.tag = "MainCamera";
        Mission = Add<Mission>("Mission");
        Host.Set(Mission, "carType", carType);
        if (carType == CarType.None)
        {
            return;
        }

        CarPrefab = Host.Prefab("Car");
        CarPrefab.tag = "Player";
        Host.Set(CarPrefab.AddComponent<Car>(), "carType", carType);
        CarPrefab.AddComponent<Rigidbody>();
        Box(CarPrefab, 2f, false);
        var carGui = Host.Prefab("CarGui");
        var panel = new GameObject("Panel");
        panel.transform.SetParent(carGui.transform, false);
        Host.Set(carGui.AddComponent<ScreenCarsControl>(), "panel", panel);
        var config = ScriptableObject.CreateInstance<CarsConfig>();
        config.cars = new[] { new CarConfig { carType = carType, carPrefab = CarPrefab, carGuiPrefab = carGui } };
        var driveGui = Add<DriveGui>("DriveGui", gui.transform);
        Host.Set(driveGui, "generalGui", new GameObject("GeneralGui"));
        var cars = Add<CarController>("Cars");
        Host.Set(cars, "carsConfig", config);
        Host.Set(cars, "driveGui", driveGui);
        Host.Set(Mission, "carSpawnPoint", new GameObject("Spawn").transform);
    }

    protected T AddTask<T>(int steps) where T : Task
    {
        var task = Add<T>(typeof(T).Name, Mission.transform);
        Host.Set(task, "stepsCount", steps);
        Host.Set(task, "isNeedStepsText", true);
        return task;
    }

    // A point along z, with x and y if given.
    protected static Vector3 Z(float z, float x = 0f, float y = 0f)
    {
        return new Vector3(x, y, z);
    }

    // A box of that size at that local position, with T; parented first, as prefab children must be.
    protected static T Part<T>(Transform parent, Vector3 at, float size = 1f, bool trigger = true) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = at;
        Box(go, size, trigger);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    protected static GameObject Child(string name, Component parent, Vector3 at = default, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = at;
        go.SetActive(active);
        return go;
    }

    // A free body (Rigidbody and a solid unit box) with T.
    protected static T Body<T>(Vector3 at) where T : Component
    {
        var part = Part<T>(null, at, 1f, false);
        part.gameObject.AddComponent<Rigidbody>();
        return part;
    }

    // Ground content with that many parts (none: the whole object is one unit).
    protected static Content Cargo(Content content, int parts = 0)
    {
        var all = new PartOfContent[parts];
        for (var i = 0; i < parts; i++)
        {
            all[i] = Add<PartOfContent>("Part" + i, content.transform);
        }
        Host.Set(content, "allContent", all);
        Host.Set(content, "contentType", ContentType.Ground);
        return content;
    }

    protected void StartMission()
    {
        Mission.StartMission(ok => Result = ok);
    }

    // Moves the body of that object at that velocity for the time, then stops it.
    protected static void Move(Component c, Vector3 velocity, float seconds)
    {
        var body = c.GetComponent<Rigidbody>();
        body.velocity = velocity;
        Host.Run(seconds);
        body.velocity = Vector3.zero;
    }
}
