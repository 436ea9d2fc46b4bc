/*
 * Builds small mission scenes through TaskScene and checks each task kind and setup extension by
 * pushing physics bodies through their zones. Each test builds its scene inside Host.Build and
 * calls StartMission, which stores the mission's outcome in Result (null until reported). It then
 * moves bodies with Move and Host.Run and checks the step counter, Result and Lost. Nav and Point
 * build navigation graphs for the arrow under the camera. MoveTask and Finish give a one-step
 * TaskMove that the extension tests complete to end the task they hang on. Paver, Welding and
 * CarLoad add machine parts to the car prefab before the car spawns.
 */
using System.Collections.Generic;
using Construction;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class TaskTests : TaskScene
{
    // Nav points on a line along z, each linked to the next.
    private NavigationController Nav(params float[] zs)
    {
        // The arrow prefab gets its NavigationArrow here. Target later reads the arrow instance
        // found under the camera.
        var nav = Add<NavigationController>("Nav");
        var arrow = Host.Prefab("Arrow");
        arrow.AddComponent<NavigationArrow>();
        Host.Set(nav, "arrowPrefab", arrow);
        NavPoint last = null;
        foreach (var z in zs)
        {
            // Each new point is linked from the previous one only, so links run one way along the
            // line and none lead back.
            last = Point(nav, 0f, z, last);
        }
        return nav;
    }

    private static NavPoint Point(NavigationController nav, float x, float z, NavPoint from = null)
    {
        // Named "P" x "," z, for example P0,20, which the Target assertions compare. Linking from
        // a previous point replaces that point's links rather than adding to them.
        var point = Part<NavPoint>(nav.transform, Z(z, x), 2f);
        point.name = "P" + x + "," + z;
        point.navLinks = new NavPoint[0];
        if (from != null)
        {
            from.navLinks = new[] { point };
        }
        return point;
    }

    /// <summary>
    /// Reads the private currentTarget of the arrow under the main camera and gives its name.
    /// </summary>
    private string Target => Host.Get<Transform>(Cam.GetComponentInChildren<NavigationArrow>(), "currentTarget").name;

    // A TaskMove of one step whose MovingObject waits beside its finish zone; Finish moves it in.
    private GameObject MoveTask(out MovingObject load)
    {
        // The finish zone sits at x 50 and the load at x 47, three units short. Finish moves it at
        // 5 units per second for 0.6 seconds, exactly 3 units, into the zone.
        var task = AddTask<TaskMove>(1);
        Host.Set(task, "finishZone", Part<FinishZone>(task.transform, Z(0f, 50f), 2f));
        load = Body<MovingObject>(Z(0f, 47f));
        return task.gameObject;
    }

    private static void Finish(MovingObject load)
    {
        Move(load, Z(0f, 5f), 0.6f);
        // The extra 1.1 seconds covers the delay before a last step counts. The counter test shows
        // that delay is over 0.9 seconds and done by 1.1.
        Host.Run(1.1f);
    }

    /// <summary>
    /// The zone spans z 4 to 6. The first move, 5 per second for 1 second, puts the load at z 5
    /// inside it, which completes an In task only. The second move takes it to z 10, out of the
    /// zone, which completes Out; In stays true.
    /// </summary>
    [Theory]
    [InlineData(TaskMoveType.In)]
    [InlineData(TaskMoveType.Out)]
    public void TaskMoveCountsEntryOrExitByItsType(TaskMoveType type)
    {
        MovingObject load = null;
        Host.Build(() =>
        {
            Scene();
            var task = AddTask<TaskMove>(1);
            Host.Set(task, "moveType", type);
            Host.Set(task, "finishZone", Part<FinishZone>(task.transform, Z(5f), 2f));
            load = Body<MovingObject>(Z(0f));
        });
        StartMission();
        Move(load, Z(5f), 1f);
        Host.Run(1.1f);
        Assert.Equal(type == TaskMoveType.In ? true : null, Result);
        Move(load, Z(5f), 1f);
        Host.Run(1.1f);
        Assert.True(Result);
    }

    /// <summary>
    /// The zone spans z 1 to 3. A move of 10 per second for 0.1 second puts the unit load at z 1,
    /// overlapping its edge, and step 1 counts at once. Out and in again for step 2 shows nothing
    /// at 0.9 seconds and counts by 1.1.
    /// </summary>
    [Fact]
    public void StepCounterShowsProgressAndLastStepWaitsForItsDelay()
    {
        MovingObject load = null;
        Host.Build(() =>
        {
            Scene();
            var task = AddTask<TaskMove>(2);
            Host.Set(task, "finishZone", Part<FinishZone>(task.transform, Z(2f), 2f));
            load = Body<MovingObject>(Z(0f));
        });
        StartMission();
        Assert.Equal("0 / 2", Counter.text);
        Move(load, Z(10f), 0.1f);
        Assert.Equal("1 / 2", Counter.text);
        Move(load, Z(-10f), 0.1f);
        Move(load, Z(10f), 0.1f);
        Host.Run(0.9f);
        Assert.Equal("1 / 2", Counter.text);
        Assert.Null(Result);
        Host.Run(0.2f);
        Assert.Equal("2 / 2", Counter.text);
        Assert.True(Result);
    }

    /// <summary>
    /// At 10 per second, after 1.6 seconds the car is at z 16. Its scoop at z 19 already overlaps
    /// the zone (z 19 to 21), yet the target is still P0,20. At z 20 the car itself is in, so the
    /// path empties, the arrow goes and Result follows a second later.
    /// </summary>
    [Fact]
    public void TaskReachCountsCarInZoneAndNavigatesToIt()
    {
        NavigationController nav = null;
        Host.Build(() =>
        {
            Scene(CarType.Truck);
            nav = Nav(0f, 20f);
            Part<Collider>(CarPrefab.transform, Z(3f)); // untagged, as a scoop
            var task = AddTask<TaskReach>(1);
            Host.Set(task, "reachZone", Part<ReachZone>(task.transform, Z(20f), 2f));
        });
        StartMission();
        Host.Frame(0.02f);
        Assert.Equal("P0,20", Target);
        Move(Car, Z(10f), 1.6f);
        Assert.Equal("P0,20", Target);
        Move(Car, Z(10f), 0.4f);
        Assert.Empty(nav.currentPath);
        Assert.Null(Cam.GetComponentInChildren<NavigationArrow>());
        Assert.Null(Result);
        Host.Run(1f);
        Assert.True(Result);
    }

    /// <summary>
    /// The start point links only to a point outside the controller and to P0,-10, and P0,20 has no
    /// incoming link, so no route and no arrow exist. The car still reaches z 20 in 2 seconds and
    /// completes the task.
    /// </summary>
    [Fact]
    public void TaskReachWithoutARouteStillCountsTheCarInZone()
    {
        Host.Build(() =>
        {
            Scene(CarType.Truck);
            var nav = Nav(0f);
            Point(nav, 0f, 20f);
            // One link leads to a point outside the controller, as a point placed elsewhere in the scene.
            var outside = Part<NavPoint>(null, Z(-20f), 2f);
            outside.navLinks = new NavPoint[0];
            nav.GetComponentInChildren<NavPoint>().navLinks = new[] { outside, Point(nav, 0f, -10f) };
            var task = AddTask<TaskReach>(1);
            Host.Set(task, "reachZone", Part<ReachZone>(task.transform, Z(20f), 2f));
        });
        Host.Frame(0.02f);
        StartMission();
        Assert.Null(Cam.GetComponentInChildren<NavigationArrow>());
        Move(Car, Z(10f), 2f);
        Host.Run(1f);
        Assert.True(Result);
    }

    /// <summary>
    /// Both routes to P0,20 take two hops. The detour through x 20 is about 44.7 units long against
    /// 20 straight, so the straight path wins. The first move takes the car to x -10, z 10, onto
    /// the side point, whose link leads to P0,10. The second takes it to x 10, z 0. Linked there,
    /// it routes to P0,20; unlinked, the arrow keeps P0,10.
    /// </summary>
    [Theory]
    [InlineData(true, "P0,20")]
    [InlineData(false, "P0,10")]
    public void NavigationTakesShortestPathAndReroutesFromPointsOffIt(bool linkedOn, string target)
    {
        NavigationController nav = null;
        Host.Build(() =>
        {
            Scene(CarType.Truck);
            nav = Nav(0f, 10f, 20f);
            var points = nav.GetComponentsInChildren<NavPoint>();
            var detour = Point(nav, 20f, 10f, points[0]);
            detour.navLinks = new[] { points[2] };
            points[0].navLinks = new[] { detour, points[1] };
            var side = Point(nav, -10f, 10f);
            side.navLinks = new[] { points[1] };
            points[1].navLinks = new[] { points[2], side };
            Point(nav, 10f, 0f).navLinks = linkedOn ? detour.navLinks : new NavPoint[0];
            var task = AddTask<TaskReach>(1);
            Host.Set(task, "reachZone", Part<ReachZone>(task.transform, Z(20f), 2f));
        });
        Host.Frame(0.02f);
        StartMission();
        Assert.Equal(new[] { "P0,0", "P0,10", "P0,20" }, nav.currentPath.ConvertAll(p => p.name));
        Move(Car, Z(10f, -10f), 1f);
        Assert.Equal("P0,10", Target);
        Move(Car, Z(-10f, 20f), 1f);
        Assert.Equal(target, Target);
    }

    /// <summary>
    /// Each load starts five units short of its own zone and moves 5 per second for 1 second into
    /// it. The first delivery counts one step and hides that load.
    /// </summary>
    [Fact]
    public void TaskFillContentCountsEachDeliveryToItsZones()
    {
        Content[] loads = null;
        Host.Build(() =>
        {
            Scene();
            var task = AddTask<TaskFillContent>(2);
            Host.Set(task, "zones", new[]
            {
                Part<FreeContentReceiver>(task.transform, Z(5f), 2f).GetComponent<UnloadingContentZone>(),
                Part<FreeContentReceiver>(task.transform, Z(5f, 10f), 2f).GetComponent<UnloadingContentZone>(),
            });
            loads = new[] { Cargo(Body<Content>(Z(0f))), Cargo(Body<Content>(Z(0f, 10f))) };
        });
        StartMission();
        Move(loads[0], Z(5f), 1f);
        Assert.Equal("1 / 2", Counter.text);
        Assert.False(loads[0].gameObject.activeSelf);
        Move(loads[1], Z(5f), 1f);
        Host.Run(2f);
        Assert.True(Result);
    }

    private AsphaltPaverControl Paver()
    {
        // armEventTag "Arm" matches the GUI event the test sends. The placer is a solid box two
        // units behind the car.
        var paver = CarPrefab.AddComponent<AsphaltPaverControl>();
        CarPrefab.AddComponent<RCCCarControllerV2>();
        Host.Set(paver, "hydraulicSound", CarPrefab.AddComponent<AudioSource>());
        Host.Set(paver, "workArm", Child("Arm", CarPrefab.transform).transform);
        Host.Set(paver, "armEventTag", "Arm");
        Host.Set(paver, "asphaltPrefab", Host.Prefab("Asphalt"));
        Host.Set(paver, "asphaltPlacer", Part<PlacerMech>(CarPrefab.transform, Z(-2f), 1f, false));
        return paver;
    }

    /// <summary>
    /// After the arm event and 3 seconds to settle, the car moves 5 per second for 3 seconds to z
    /// 15, so the placer trailing at z 13 passes both pieces at z 5 and 8. With arm 0 the pieces
    /// are hidden and the task completes; with 0.5 they stay and Result stays null.
    /// </summary>
    [Theory]
    [InlineData(0f, true)]
    [InlineData(0.5f, false)]
    public void TaskPlaceHidesPiecesLeftByPlacingPlacer(float arm, bool placing)
    {
        GameObject[] pieces = null;
        Host.Build(() =>
        {
            Scene(CarType.AsphaltPower);
            Paver();
            var task = AddTask<TaskPlace>(1);
            var zone = Add<PlaceZone>("PlaceZone", task.transform);
            Host.Set(task, "placeZone", zone);
            pieces = new[] { Part<PartOfPlaceItem>(zone.transform, Z(5f)).gameObject, Part<PartOfPlaceItem>(zone.transform, Z(8f)).gameObject };
        });
        StartMission();
        Host.Frame(0.02f);
        Singleton<GUIController>.Instance.OnGuiEvent("Arm", arm);
        Host.Run(3f);
        Move(Car, Z(5f), 3f);
        Host.Run(1f);
        Assert.Equal(!placing, pieces[0].activeSelf);
        Assert.Equal(!placing, pieces[1].activeSelf);
        Assert.Equal(placing ? true : null, Result);
    }

    /// <summary>
    /// The zone is at y 0 with the max-level part at y -2.5. The drill starts at y 3 and moves 2
    /// per second for 3 seconds, down to y -3, which shows the hole and counts one step. Rising 4
    /// units and coming down again counts the second. Staying out in between counts nothing.
    /// </summary>
    [Fact]
    public void TaskDrillShowsHoleAndCountsEachFullDepthEntryOnce()
    {
        Drill drill = null;
        GameObject hole = null;
        Host.Build(() =>
        {
            Scene();
            var task = AddTask<TaskDrill>(2);
            var zone = Part<DrillZone>(task.transform, Z(0f), 2f);
            Host.Set(task, "drillZone", zone);
            var max = Part<DrillMaxLevel>(zone.transform, Z(0f, 0f, -2.5f), 2f);
            Host.Set(max, "hole", hole = Child("Hole", max, default, false));
            drill = Body<Drill>(Z(0f, 0f, 3f));
            drill.gameObject.AddComponent<Collider>().center = Z(0f, 0f, 1.5f);
        });
        StartMission();
        Move(drill, Z(0f, 0f, -2f), 3f);
        Assert.True(hole.activeSelf);
        Assert.Equal("1 / 2", Counter.text);
        Move(drill, Z(0f, 0f, 2f), 2f);
        Assert.Null(Result);
        Move(drill, Z(0f, 0f, -2f), 2f);
        Host.Run(2f);
        Assert.True(Result);
    }

    /// <summary>
    /// The meshes are created active but are hidden after the first frame. At 5 per second the
    /// drill reaches the part at z 5 after one second, then the part at z 10, showing each mesh in
    /// turn.
    /// </summary>
    [Fact]
    public void TaskBoringShowsEachTunnelPartTheDrillEnters()
    {
        Drill drill = null;
        GameObject[] meshes = new GameObject[2];
        Host.Build(() =>
        {
            Scene();
            var task = AddTask<TaskBoring>(2);
            var tunnel = Add<DirtTunnel>("Tunnel", task.transform);
            Host.Set(task, "tunnel", tunnel);
            for (var i = 0; i < 2; i++)
            {
                var part = Part<PartOfTunnel>(tunnel.transform, Z(5f + 5f * i));
                Host.Set(part, "visualMesh", meshes[i] = Child("Mesh", part));
            }
            drill = Body<Drill>(Z(0f));
        });
        StartMission();
        Host.Frame(0.02f);
        Assert.False(meshes[0].activeSelf);
        Move(drill, Z(5f), 1f);
        Assert.True(meshes[0].activeSelf);
        Assert.False(meshes[1].activeSelf);
        Assert.Equal("1 / 2", Counter.text);
        Move(drill, Z(5f), 1f);
        Assert.True(meshes[1].activeSelf);
        Host.Run(2f);
        Assert.True(Result);
    }

    /// <summary>
    /// The dirt sits inside the zone (z -1 to 1) at the start, so a second passes without a count.
    /// Moved to z 5 it no longer overlaps, and the single step completes.
    /// </summary>
    [Fact]
    public void TaskDeformCountsOnceNoDeformableOverlapsZone()
    {
        Deformable dirt = null;
        Host.Build(() =>
        {
            Scene();
            var task = AddTask<TaskDeform>(1);
            var zone = Part<CheckDeformZone>(task.transform, Z(0f), 2f);
            Host.Set(task, "deformZone", zone);
            dirt = Body<Deformable>(Z(0f));
            Host.Set(zone, "deformItems", new[] { dirt });
        });
        StartMission();
        Host.Run(1f);
        Assert.Null(Result);
        Move(dirt, Z(5f), 1f);
        Host.Run(2f);
        Assert.True(Result);
    }

    /// <summary>
    /// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not, so
    /// the wall's destruction is checked with ==.
    /// </summary>
    [Fact]
    public void TaskDestroyCountsEachObjectTheDestroyerReaches()
    {
        Destroyer ball = null;
        gDestroyObj[] walls = null;
        Host.Build(() =>
        {
            Scene();
            var task = AddTask<TaskDestroy>(2);
            walls = new[] { Part<gDestroyObj>(task.transform, Z(5f)), Part<gDestroyObj>(task.transform, Z(10f)) };
            task.objectsToDestroy = new List<gDestroyObj>(walls);
            ball = Body<Destroyer>(Z(0f));
        });
        StartMission();
        Move(ball, Z(5f), 1f);
        Assert.True(walls[0] == null);
        Assert.Equal("1 / 2", Counter.text);
        Move(ball, Z(5f), 1f);
        Host.Run(1f);
        Assert.True(Result);
    }

    /// <summary>
    /// The welding part sits two units ahead of the car and the zone at z 6, so a 4-unit drive puts
    /// the tool in the zone's centre.
    /// </summary>
    private WeldingZone Welding(Task task, float time)
    {
        var machine = CarPrefab.AddComponent<WaldingMachineControl>();
        Host.Set(machine, "weldingParticles", new[] { CarPrefab.AddComponent<ParticleSystem>() });
        Host.Set(machine, "weldingSound", CarPrefab.AddComponent<AudioSource>());
        Part<Welding>(CarPrefab.transform, Z(2f));
        var zone = Part<WeldingZone>(task.transform, Z(6f), 2f);
        Host.Set(zone, "needTimeToWeld", time);
        Host.Set(task, "weldingZone", new[] { zone });
        return zone;
    }

    /// <summary>
    /// After the 4-unit drive the tool is in the zone and sparks and sound play. Those 1.7 seconds,
    /// plus the time inside during the drive, pass the 2 seconds needed. The zone then hides,
    /// sparks and sound stop, and the task completes.
    /// </summary>
    [Fact]
    public void TaskWeldingHidesZoneAfterToolStaysItsTime()
    {
        WeldingZone zone = null;
        Host.Build(() =>
        {
            Scene(CarType.WM500U_WTW);
            zone = Welding(AddTask<TaskWelding>(1), 2f);
        });
        StartMission();
        Move(Car, Z(4f), 1f);
        var sparks = Car.GetComponent<ParticleSystem>();
        Assert.True(sparks.isPlaying);
        Assert.True(Car.GetComponent<AudioSource>().isPlaying);
        Host.Run(1.7f);
        Assert.False(zone.gameObject.activeSelf);
        Assert.False(sparks.isPlaying);
        Assert.False(Car.GetComponent<AudioSource>().isPlaying);
        Host.Run(1f);
        Assert.True(Result);
    }

    /// <summary>
    /// Three seconds are needed, but only about 1.5 are spent inside before the car backs out.
    /// Three seconds outside neither finishes the zone nor clears its time, so a second stay of 1.5
    /// seconds completes it.
    /// </summary>
    [Fact]
    public void WeldingTimeIsKeptAcrossEntries()
    {
        WeldingZone zone = null;
        Host.Build(() =>
        {
            Scene(CarType.WM500U_WTW);
            zone = Welding(AddTask<TaskWelding>(1), 3f);
        });
        StartMission();
        Move(Car, Z(4f), 1f);
        Host.Run(1.5f);
        Move(Car, Z(-4f), 1f);
        Assert.False(Car.GetComponent<ParticleSystem>().isPlaying);
        Host.Run(3f);
        Assert.True(zone.gameObject.activeSelf);
        Move(Car, Z(4f), 1f);
        Host.Run(1.5f);
        Assert.False(zone.gameObject.activeSelf);
    }

    /// <summary>
    /// At 0.3 per second, the level a second after the bucket arrives puts the surface between y
    /// 0.2 and 0.5 toward its maximum of y 1. By 2.5 seconds later the level is held at exactly 1,
    /// the surface sits at the maximum and the zone is hidden.
    /// </summary>
    [Fact]
    public void TaskFillConcreteRaisesSurfaceClampsLevelAndHidesFullZone()
    {
        ChargeCrane bucket = null;
        ConcreteFillZone zone = null;
        GameObject surface = null;
        Host.Build(() =>
        {
            Scene();
            var task = AddTask<TaskFillConcrete>(1);
            zone = Part<ConcreteFillZone>(task.transform, Z(5f), 2f);
            zone.fillSpeedOneBySec = 0.3f;
            Host.Set(zone, "concreteSurface", surface = Child("Surface", zone, default, false));
            Host.Set(zone, "concreteSurfaceMaxPos", Child("Max", zone, Z(0f, 0f, 1f)).transform);
            Host.Set(task, "concreteZone", zone);
            bucket = Body<ChargeCrane>(Z(0f));
            bucket.steamParticles = new GameObject("Steam");
        });
        StartMission();
        Move(bucket, Z(5f), 1f);
        Host.Run(1f);
        Assert.True(surface.activeSelf);
        Assert.InRange(surface.transform.localPosition.y, 0.2f, 0.5f);
        Host.Run(2.5f);
        Assert.False(zone.gameObject.activeSelf);
        Assert.Equal(1f, Host.Get<float>(zone, "level"));
        Assert.Equal(1f, surface.transform.localPosition.y, 4);
        Host.Run(2f);
        Assert.True(Result);
    }

    /// <summary>
    /// Within a second the main camera follows the fly-by helper to within half a unit. Once
    /// IsPlaying turns false, the helper stays where it ended and the task is already complete.
    /// </summary>
    [Fact]
    public void TaskCameraFliesMainCameraAndCountsWhenFlyByEnds()
    {
        CameraHelper helper = null;
        Host.Build(() =>
        {
            Scene();
            var task = AddTask<TaskCamera>(1);
            helper = Add<CameraHelper>("FlyBy", task.transform);
            Host.Set(helper, "target", new GameObject("Site"));
            Host.Set(helper, "speedRadPerSec", 2f);
            Host.Set(task, "cameraHelper", helper);
        });
        StartMission();
        Host.Run(1f);
        Assert.InRange(Vector3.Distance(helper.transform.position, Cam.transform.position), 0f, 0.5f);
        Assert.True(helper.IsPlaying);
        Host.Run(2.5f);
        Assert.False(helper.IsPlaying);
        var end = helper.transform.position;
        Host.Run(1f);
        Assert.Equal(end, helper.transform.position);
        Assert.True(Result);
    }

    /// <summary>
    /// At start, ExtInitContent shows 2 of the pile's 3 parts, ExtCameraSetup clears to a plain
    /// color, and the start events show the flag. After the move task finishes, the storage is
    /// emptied and the pile hidden, and the sky box returns only when restoreSkyBox is set. The
    /// finish events hide the flag.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SetupExtensionsActAtTaskStartAndUndoAtFinish(bool restoreSkyBox)
    {
        MovingObject load = null;
        VisualContentStorage storage = null;
        GameObject flag = null;
        Host.Build(() =>
        {
            Scene();
            var task = MoveTask(out load);
            storage = Add<VisualContentStorage>("Storage");
            Host.Set(storage, "contentVisuals", new[] { Cargo(Add<Content>("Pile", storage.transform), 3) });
            Host.Set(task.AddComponent<ExtInitContent>(), "contentStorages", new[] { new ContentStorages { contentStorage = storage, Type = ContentType.Ground, Count = 2 } });
            var camera = task.AddComponent<ExtCameraSetup>();
            Host.Set(camera, "disableSkyBox", true);
            Host.Set(camera, "restoreSkyBox", restoreSkyBox);
            var events = task.AddComponent<ExtTaskEvents>();
            flag = Child("Flag", task.transform, default, false);
            var start = new UnityEvent();
            start.AddListener(() => flag.SetActive(true));
            var finish = new UnityEvent();
            finish.AddListener(() => flag.SetActive(false));
            Host.Set(events, "startEvents", start);
            Host.Set(events, "finishEvents", finish);
        });
        StartMission();
        Assert.Equal(2, storage.CurrentContent.Count);
        Assert.Equal(CameraClearFlags.Color, Cam.clearFlags);
        Assert.True(flag.activeSelf);
        Finish(load);
        Assert.True(Result);
        Assert.Null(storage.CurrentContent);
        Assert.False(storage.GetComponentInChildren<Content>(true).gameObject.activeSelf);
        Assert.Equal(restoreSkyBox ? CameraClearFlags.Skybox : CameraClearFlags.Color, Cam.clearFlags);
        Assert.False(flag.activeSelf);
    }

    // The car's storage holds one load visual, hidden until loaded.
    private Content CarLoad(Component storageObject, int parts)
    {
        // The load visual starts hidden and is set as the car prefab's content storage, so the
        // spawned car carries it.
        var storage = storageObject.gameObject.AddComponent<VisualContentStorage>();
        var load = Cargo(Add<Content>("Load", storageObject.transform), parts);
        load.gameObject.SetActive(false);
        Host.Set(storage, "contentVisuals", new[] { load });
        Host.Set(CarPrefab.GetComponent<Car>(), "carContentStorage", storage);
        return load;
    }

    [Fact]
    public void ExtInitSelfContentLoadsCarAndExtContainerSetupSetsItsDumpMode()
    {
        Host.Build(() =>
        {
            Scene(CarType.Truck);
            var body = Part<ContainerControl>(CarPrefab.transform, Z(-1f));
            Host.Set(body, "particles", new ParticleSystem[0]);
            CarLoad(body, 3);
            var track = CarPrefab.AddComponent<TrackControl>();
            Host.Set(track, "scoopAxisName", "Tilt");
            Host.Set(track, "body", body.transform);
            var task = AddTask<TaskFillContent>(2);
            Host.Set(task, "zones", new[] { Part<UnloadingContentZone>(task.transform, Z(6f), 2f) });
            var self = task.gameObject.AddComponent<ExtInitSelfContent>();
            Host.Set(self, "contentType", ContentType.Ground);
            Host.Set(self, "count", 2);
            Host.Set(task.gameObject.AddComponent<ExtContainerSetup>(), "emptyAllContent", false);
        });
        StartMission();
        // ExtInitSelfContent loaded 2 units into the car. With emptyAllContent false, tilting the
        // body over the zone at z 6 for 4 seconds unloads only one, so the count drops from 2 to 1
        // and one of two steps counts.
        var load = Car.ContentStorage.CurrentContent;
        Assert.Equal(2, load.Count);
        Move(Car, Z(6f), 1f);
        Host.SetAxis("Tilt", 1f);
        Host.Run(4f);
        Assert.Equal("1 / 2", Counter.text);
        Assert.Equal(1, load.Count);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ContentCrossingCheckerFailsMissionOnlyDuringItsTask(bool afterTask)
    {
        MovingObject load = null;
        Content cargo = null;
        Host.Build(() =>
        {
            Scene();
            var task = MoveTask(out load);
            // The checker at z 5 lies on the cargo's path. It fails the mission while the move
            // task runs, but not after Finish has completed that task.
            Host.Set(task.AddComponent<ExtContentCollisionCheck>(), "checkers", new[] { Part<ContentCrossChecker>(task.transform, Z(5f), 2f) });
            cargo = Cargo(Body<Content>(Z(0f)));
        });
        StartMission();
        if (afterTask)
        {
            Finish(load);
        }
        Move(cargo, Z(5f), 1f);
        Assert.Equal(!afterTask, Lost);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CargoLeavingCarFailsMissionOnlyDuringItsTask(bool afterTask)
    {
        MovingObject load = null;
        Host.Build(() =>
        {
            Scene(CarType.Truck);
            Part<ContentLoseChecker>(CarPrefab.transform, Z(0f), 3f);
            var cargo = CarLoad(CarPrefab.transform, 0);
            Host.Set(cargo, "physicsContent", true);
            Box(cargo.gameObject, 1f, false);
            cargo.gameObject.AddComponent<Rigidbody>();
            var task = MoveTask(out load);
            var self = task.AddComponent<ExtInitSelfContent>();
            Host.Set(self, "contentType", ContentType.Ground);
            task.AddComponent<ExtLoseCargoChecker>();
        });
        StartMission();
        var content = Car.ContentStorage.CurrentContent;
        // The loaded content is not among the car's children.
        Assert.DoesNotContain(content, Car.GetComponentsInChildren<Content>());
        if (afterTask)
        {
            Finish(load);
        }
        // Five units moves the content out of the car's checker, a 3-unit box, which fails the
        // mission only while the move task runs.
        Move(content, Z(5f), 1f);
        Assert.Equal(!afterTask, Lost);
    }

    [Fact]
    public void PlayerEnteringLoseTriggerFailsMission()
    {
        Collider other = null;
        Host.Build(() =>
        {
            Scene(CarType.Truck);
            Host.Set(Part<MissionLoseTrigger>(Mission.transform, Z(5f), 2f), "playerTag", "Player");
            other = Body<Collider>(Z(5f, 5f));
        });
        StartMission();
        // The other body moves from x 5 to x 0, into the trigger at z 5, but is not tagged Player,
        // so the mission is not lost. The car, tagged Player on its prefab, then reaches z 5 and
        // fails it.
        Move(other, Z(0f, -5f), 1f);
        Assert.False(Lost);
        Move(Car, Z(5f), 1f);
        Assert.True(Lost);
    }
}
