/*
 * Scene tests for the construction game's camera and effect scripts, its debug helper,
 * notification scheduler and rate-us window. Each test builds objects through Host.Build, advances
 * time with Host.Frame or Host.Run, then checks positions, private fields or recorded calls.
 * SpawnCar and BuildRateWindow are shared setups that several tests reuse. Scheduled notifications
 * and opened links are read back from the recorders ELANManager.Scheduled and Host.OpenedUrls.
 */
using System.Linq;
using Construction;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using Xunit;

public class CameraEffectsTests : SceneTest
{
    /// <summary>
    /// Assigned inside the build callback of SpawnCar, so it only holds the camera after that call.
    /// </summary>
    private Transform cam;

    // The main camera with its three parts, a camera config of distance 20, and a bulldozer spawned at (5, 0, 5).
    private RCCCameraOrbit SpawnCar()
    {
        Host.Build(() =>
        {
            var carPrefab = Host.Prefab("Dozer");
            Host.Set(carPrefab.AddComponent<Car>(), "carType", CarType.Bulldozer);
            var config = ScriptableObject.CreateInstance<CarsConfig>();
            config.cars = new[] { new CarConfig { carType = CarType.Bulldozer, carPrefab = carPrefab, carGuiPrefab = Host.Prefab("DozerGui") } };
            var camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.gameObject.AddComponent<RCCCarCamera>();
            camera.gameObject.AddComponent<RCCCameraOrbit>();
            camera.gameObject.AddComponent<RCCCamManager>();
            cam = camera.transform;
            var cameraConfig = Add<RCCCarCameraConfig>("CameraConfig");
            Host.Set(cameraConfig, "distance", 20f);
            Host.Set(cameraConfig, "height", 7f);
            Host.Set(cameraConfig, "heightKoef", 3f);
            var driveGui = Add<DriveGui>("DriveGui");
            Host.Set(driveGui, "generalGui", new GameObject("GeneralGui"));
            var controller = Add<CarController>("Cars");
            Host.Set(controller, "carsConfig", config);
            Host.Set(controller, "driveGui", driveGui);
            Host.Set(controller, "mainCamera", camera);
        });
        // One frame runs the built scene before the spawn call, which reaches the controller
        // through its singleton.
        Host.Frame(0.02f);
        var spawn = new GameObject("Spawn").transform;
        spawn.position = new Vector3(5f, 0f, 5f);
        Singleton<CarController>.Instance.SpawnCar(CarType.Bulldozer, spawn);
        return cam.GetComponent<RCCCameraOrbit>();
    }

    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Compares by distance with a tolerance of 1e-3 and prints the actual vector when the
        // check fails.
        Assert.True((expected - actual).magnitude < 1e-3f, actual.ToString());
    }

    [Fact]
    public void OrbitCamera_FollowsSpawnedCarAtConfiguredDistanceAndTurnsByDrag()
    {
        SpawnCar();
        Assert.Equal(7f, cam.GetComponent<RCCCarCamera>().height);
        Host.Frame(0.02f);
        // Traced from the setup: z is the spawn z 5 minus the configured distance 20, giving −15,
        // and y is 3, the heightKoef value rather than the height 7.
        AssertNear(new Vector3(5f, 3f, -15f), cam.position);

        Host.SetMouseButton(0, true);
        Host.SetAxis("HorizontalTouch", 1f);
        Host.Run(0.1f);
        // One unit of horizontal drag held for 0.1 s is expected to turn the yaw to 20 degrees,
        // with pitch and roll left at zero.
        AssertNear(new Vector3(0f, 20f, 0f), cam.rotation.eulerAngles);
    }

    /// <summary>
    /// A full second of vertical drag should reach a pitch limit: −1 stops at 80 degrees and +1 at
    /// −5, so the camera's forward matches that pitch alone.
    /// </summary>
    [Theory]
    [InlineData(-1f, 80f)]
    [InlineData(1f, -5f)]
    public void OrbitCamera_DragPitchStopsAtLimits(float vertical, float expectedPitch)
    {
        SpawnCar();
        Host.SetMouseButton(0, true);
        Host.SetAxis("VerticalTouch", vertical);
        Host.Run(1f);
        AssertNear(Quaternion.Euler(expectedPitch, 0f, 0f) * Vector3.forward, cam.forward);
    }

    [Theory]
    [InlineData(120f, 100f, 1, 30f)]
    [InlineData(120f, 100f, 10, 50f)]
    [InlineData(100f, 140f, 1, 10f)]
    public void OrbitCamera_PinchChangesDistanceWithinLimits(float gapBefore, float gapAfter, int frames, float expected)
    {
        SpawnCar();
        // A drag frame at half the horizontal axis comes before the pinch.
        Host.SetMouseButton(0, true);
        Host.SetAxis("HorizontalTouch", 0.5f);
        Host.Frame(0.02f);
        // Each delta puts the touch's previous position gapBefore apart in total, for example the
        // first touch was at 600 − gapAfter/2 − (gapBefore − gapAfter)/2 = 600 − gapBefore/2.
        // Closing from 120 to 100 pixels raises the distance from 20 to 30 in one frame, ten
        // frames stop at 50, and opening from 100 to 140 brings it to 10.
        Host.SetTouches(new Touch(new Vector2(600f - gapAfter / 2f, 300f), new Vector2((gapBefore - gapAfter) / 2f, 0f)),
            new Touch(new Vector2(600f + gapAfter / 2f, 300f), new Vector2((gapAfter - gapBefore) / 2f, 0f)));
        Host.Run(frames * 0.02f);
        Assert.Equal(expected, cam.GetComponent<RCCCameraOrbit>().distance, 3);
    }

    [Fact]
    public void OrbitCamera_MarksIdlePositionFiveSecondsAfterDragStops()
    {
        var orbit = SpawnCar();
        Host.Run(5.1f);
        // With no input at all the flag is already set after 5.1 s.
        Assert.True(Host.Get<bool>(orbit, "isSetPositionNow"));
        Host.SetMouseButton(0, true);
        Host.SetAxis("HorizontalTouch", 0.5f);
        Host.Run(0.2f);
        Assert.False(Host.Get<bool>(orbit, "isSetPositionNow"));
        // The test expects an axis of 0.05, with the button still held, to count as a stopped
        // drag, so the five seconds run from here: still false at 4.9 s, true at 5.02 s.
        Host.SetAxis("HorizontalTouch", 0.05f);
        Host.Run(4.9f);
        Assert.False(Host.Get<bool>(orbit, "isSetPositionNow"));
        Host.Run(0.12f);
        Assert.True(Host.Get<bool>(orbit, "isSetPositionNow"));
    }

    private static BlowEvent BuildBlow()
    {
        var effect = Host.Prefab("Blow").AddComponent<ParticleSystem>();
        BlowEvent blow = null;
        Host.Build(() =>
        {
            blow = Add<BlowEvent>("Charge");
            blow.transform.position = new Vector3(1f, 2f, 3f);
            Host.Set(blow, "blowingEffects", effect);
        });
        return blow;
    }

    [Fact]
    public void BlowEvent_SpawnsEffectHalfSecondAfterEnableAndDisableEffectsRemovesIt()
    {
        var blow = BuildBlow();
        // The effect is due half a second after the charge is enabled: none exists at 0.48 s, and
        // one appears by 0.52 s at the charge's position.
        Host.Run(0.48f);
        Assert.Empty(Object.FindObjectsOfType<ParticleSystem>());
        Host.Run(0.04f);
        var effect = Object.FindObjectsOfType<ParticleSystem>().Single();
        AssertNear(new Vector3(1f, 2f, 3f), effect.transform.position);

        effect.Play();
        var spawned = effect.gameObject;
        blow.DisableEffects();
        Assert.False(effect.isPlaying);
        // Unity's overloaded equality makes destroyed objects compare equal to null, so this
        // checks that DisableEffects destroyed the spawned copy and did not just stop it.
        Assert.True(effect == null && spawned == null);

        // Enabled again, it spawns a new copy of its effect.
        blow.gameObject.SetActive(false);
        blow.gameObject.SetActive(true);
        // The half-second delay starts again on re-enable, and the earlier copy stays gone, so
        // exactly one effect exists.
        Host.Run(0.52f);
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
    }

    [Fact]
    public void ShuttleRisesEachFrameAndWaterWavesMoveWithTime()
    {
        TakeoffShuttle shuttle = null;
        var material = new Material();
        material.SetVector("WaveSpeed", new Vector4(19f, 9f, -16f, -7f));
        material.SetFloat("_WaveScale", 0.1f);
        Host.Build(() =>
        {
            shuttle = Add<TakeoffShuttle>("Shuttle");
            var water = Add<MeshRenderer>("Water");
            water.sharedMaterial = material;
            water.gameObject.AddComponent<WaterBasic>();
        });
        Host.Run(2f, 0.4f);
        Assert.Equal(3.5f, shuttle.transform.position.y, 3);
        var offset = material.GetVector("_WaveOffset");
        // The expected offsets fit the standard water script's formula, speed × scale × time ÷ 20
        // wrapped into [0, 1). At time 2 the x speed 19 gives 0.19, and the z speed −16 gives
        // −0.16, which wraps to 0.84.
        Assert.Equal(new[] { 0.19f, 0.09f, 0.84f, 0.93f }, new[] { offset.x, offset.y, offset.z, offset.w }, (a, b) => Mathf.Abs(a - b) < 1e-3f);
    }

    [Fact]
    public void TestStuff_SetsTimeScaleInDebugBuildAndHidesInRelease()
    {
        TestStuff release = null;
        Host.Build(() => release = Add<TestStuff>("ReleaseStuff"));
        Host.Frame(0.02f);
        // A TestStuff built outside a debug build deactivates its own object within one frame.
        Assert.False(release.gameObject.activeSelf);

        Host.IsDebugBuild = true;
        TestStuff debug = null;
        Host.Build(() => debug = Add<TestStuff>("DebugStuff"));
        Host.Frame(0.02f);
        Assert.True(debug.gameObject.activeSelf);
        debug.TimeSet4();
        Host.Frame(0.02f);
        // After TimeSet4, a 0.02 s frame reports a delta of 0.08 s, which is a time scale of 4.
        Assert.Equal(0.08f, Time.deltaTime, 5);
    }

    [Theory]
    [InlineData(false, 10)]
    [InlineData(true, 2)]
    public void Notifier_ReplacesScheduledWithLocalizedSeriesByBuild(bool debugBuild, int count)
    {
        Host.IsDebugBuild = debugBuild;
        // This earlier entry must be gone afterwards, so the notifier clears the schedule before
        // adding its own series.
        ELANManager.ScheduleNotification("old", 60);
        var prefab = Host.Prefab("Notification");
        prefab.AddComponent<GM_Notifications>();
        Host.Build(() => Host.Set(Add<NotificationNotifier>("Notifier"), "notiPrefab", prefab));
        Host.Run(0.04f);
        // Delays are in seconds: the first is 12 hours out (43200) and each next one a day (86400)
        // later. A release build schedules 10 of them and a debug build 2.
        var expected = Enumerable.Range(0, count).Select(i => 43200L + 86400L * i);
        Assert.Equal(expected, ELANManager.Scheduled.Select(n => n.Value).OrderBy(d => d));
        Assert.All(ELANManager.Scheduled, n => Assert.Equal("Your machines are waiting for you on the construction site!", n.Key));
    }

    private static StarsManager BuildRateWindow()
    {
        StarsManager stars = null;
        Host.Build(() =>
        {
            var window = new GameObject("RateUsWindow");
            var images = Enumerable.Range(0, 5).Select(i => Add<Image>("Star" + i, window.transform)).ToArray();
            stars = window.AddComponent<StarsManager>();
            stars.stars = images.Select(i => i.gameObject).ToArray();
            // Star 2 starts yellow and opaque, yet the test expects all five alphas at zero once
            // the window is built.
            images[2].color = new Color(1f, 1f, 0f, 1f);
            Add<ButtonClose>("Close", window.transform);
            Add<ButtonRateUs>("RateUs", window.transform);
            Add<ButtonSendEmail>("Email", window.transform);
        });
        return stars;
    }

    private static float[] Alphas(StarsManager stars)
    {
        return stars.stars.Select(s => s.GetComponent<Image>().color.a).ToArray();
    }

    [Fact]
    public void RateUs_StarClickIsHeardAndCloseHidesWindow()
    {
        var stars = BuildRateWindow();
        var heard = -1;
        StarsManager.OnNewratingEventHandler listener = i => heard = i;
        // The event is static, so the listener is removed right after the click to keep it from
        // outliving this test.
        StarsManager.onNewratingEvent += listener;
        Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f }, Alphas(stars));
        stars.OnClicked(3);
        StarsManager.onNewratingEvent -= listener;
        Assert.Equal(3, heard);
        // Clicking index 3 lights stars 0 through 3, the clicked one included.
        Assert.Equal(new[] { 1f, 1f, 1f, 1f, 0f }, Alphas(stars));
        stars.GetComponentInChildren<ButtonClose>().OnClickedClose();
        Assert.False(stars.gameObject.activeSelf);
    }

    [Fact]
    public void RateUs_ButtonsOpenStorePageAndMail()
    {
        var stars = BuildRateWindow();
        stars.GetComponentInChildren<ButtonRateUs>().OnClikedRateUs();
        stars.GetComponentInChildren<ButtonSendEmail>().OnClikedSendEmail();
        // Both buttons are expected to record their links in click order, store page first and
        // mail second.
        Assert.Equal(new[] { "https://store.example.com/apps/construction", "mailto:support@example.com" }, Host.OpenedUrls);
    }
}
