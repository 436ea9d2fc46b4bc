/*
 * Checks CarController and each machine controller in scenes built by CarScene. Each test
 * registers machines, spawns one, and drives axes and GUI sliders for set times. It then asserts
 * on transforms, kinematic and handbrake state, sounds, cable points and filled zones. Long holds
 * push a part against its limit, so the asserted values mark its stops. Roll reads a local z turn
 * the way Pitch reads the x turn.
 */
using Construction;
using UnityEngine;
using Xunit;

public class CarTests : CarScene
{
    /// <summary>
    /// Maps z from 0..360 to -180..180. For example, 340 gives (520 % 360) - 180 = -20, and 20
    /// stays 20.
    /// </summary>
    private static float Roll(Transform t) => (t.localEulerAngles.z + 180) % 360 - 180;

    [Fact]
    public void CarControllerSpawnsSwitchesAndClearsACar()
    {
        Part("Addons", Machine(CarType.Truck).transform, 0, 0, 5).AddComponent<CarAddons>();
        var car = Spawn(CarType.Truck);
        var screens = Object.FindObjectsOfType<ScreenCarsControl>();
        var addons = Object.FindObjectOfType<CarAddons>();
        var cargo = Load(null, ContentType.Pile);
        Cars.AddPhysicContent(cargo);
        // No frame runs between this move and the asserts below.
        car.transform.position += new Vector3(0, 0, 10);
        bool[] Shown() => new[] { Get<GameObject>(screens[0], "panel").activeSelf, Get<GameObject>(screens[1], "panel").activeSelf, GeneralGui.activeSelf };

        Assert.Equal(new Vector3(0, 3, -10), MainCamera.transform.position);
        Assert.Equal(new Vector3(0, 1, 5), addons.transform.position);
        Assert.Equal(new[] { true, false, true }, Shown());
        Cars.SwitchDrivingMode();
        Assert.Equal(new[] { false, true, false }, Shown());
        Cars.ClearCar();
        // Unity's == null is true for destroyed objects. This checks that ClearCar removed the
        // car, its addons, the physic cargo it was given and the screens.
        Assert.True(car == null && addons == null && cargo == null && screens[0] == null);
        Assert.Equal(2, MainCamera.GetComponent<RCCCamManager>().resets);
    }

    [Fact]
    public void BlockedWorkModeHoldsTheHandbrakeTwoSeconds()
    {
        Machine(CarType.Truck);
        var brake = Spawn(CarType.Truck, DrivingMode.WorkMode, true).GetComponentInChildren<RCCUIController>();
        // Counting the 0.02 s spawn frame, the brake is still held at 1.98 s and free by 2.02 s.
        Host.Run(1.96f);
        Assert.True(brake.pressing);
        Host.Run(0.04f);
        Assert.False(brake.pressing);
        // A blocked work mode ignores the switch. SetDrivingMode without blocked lifts the block,
        // and switching works again.
        Cars.SwitchDrivingMode();
        Assert.Equal(DrivingMode.WorkMode, Cars.GetDriveMode);
        Cars.SetDrivingMode(DrivingMode.WorkMode);
        Cars.SwitchDrivingMode();
        Assert.Equal(DrivingMode.DriveMode, Cars.GetDriveMode);
    }

    [Fact]
    public void ExcavatorWorksStandingAndScrollsTracksMoving()
    {
        Get<Transform>(Excavator().GetComponent<ExcavatorController>(), "holeArm").localEulerAngles = new Vector3(0, 0, 20);
        var car = Spawn(CarType.Excavator, DrivingMode.WorkMode);
        var control = car.GetComponent<ExcavatorController>();
        var body = car.GetComponent<Rigidbody>();
        var sound = car.GetComponent<AudioSource>();
        Transform T(string field) => Get<Transform>(control, field);
        Assert.True(body.isKinematic);
        Cars.SwitchDrivingMode();
        Assert.False(body.isKinematic);

        foreach (var axis in new[] { "ExcavatorHorizontal", "Arm", "SmallArm" })
        {
            Host.SetAxis(axis, 1);
        }
        Hold("Scoop", -1, 6);
        Assert.True(sound.isPlaying);
        // 120 degrees over 6 s is 20 degrees a second at full axis. The arms stop at 50, 60 and
        // -80 degrees of roll.
        Assert.Equal(120, T("tower").localEulerAngles.y, 2);
        Assert.InRange(Roll(T("holeArm")), 50, 50.41f);
        Assert.InRange(Roll(T("smallArm")), 60, 60.41f);
        Assert.InRange(Roll(T("scoop")), -80.41f, -80);

        Host.SetAxis("ExcavatorHorizontal", 0);
        Host.SetAxis("Arm", -1);
        Host.SetAxis("ExcavatorMovingVertical", 1);
        // While the body moves, the arms hold still even with Arm at -1, the sound stops and the
        // tracks scroll. 0.1 s after stopping, the arm moves again.
        body.velocity = new Vector3(0, 0, 2);
        Host.Run(1);
        Assert.False(sound.isPlaying);
        Assert.InRange(Roll(T("holeArm")), 50, 50.41f);
        Assert.Equal(-0.1f, Get<Material>(control, "leftTrack").mainTextureOffset.y, 3);
        body.velocity = Vector3.zero;
        Host.Run(0.1f);
        Assert.True(sound.isPlaying);
        Assert.InRange(Roll(T("holeArm")), 48, 49);
    }

    [Fact]
    public void CraneTowerMovesWithinLimitsRedrawingTheCable()
    {
        CraneTower();
        var control = Spawn(CarType.CraneTower).GetComponent<CraneTowerControl>();
        var line = control.GetComponent<LineRenderer>();
        Transform T(string field) => Get<Transform>(control, field);

        // The 0.01 hold adds no turn that the 2-decimal assert can see, and the full hold adds 20.
        // The sound starts once over both holds.
        Hold("Tower", 0.01f, 1);
        Hold("Tower", 1, 1);
        Assert.Equal(20, T("towerModel").localEulerAngles.y, 2);
        Assert.Equal(1, control.GetComponent<AudioSource>().playCount);

        // The trolley stops at z 240 and -125, and the hook at y -201 and 4. Each line point
        // follows its end: point 0 is at hookBase and point 1 at the hook.
        Slide("Trolley", 1, 12);
        Slide("TowerHook", 0, 11);
        Assert.Equal(new[] { new Vector3(0, 10, 240), new Vector3(0, -201, 0) }, new[] { T("hookBase").localPosition, T("hook").localPosition });
        Assert.Equal(T("hook").position, line.GetPosition(1));
        Slide("Trolley", 0, 20);
        Slide("TowerHook", 1, 11);
        Assert.Equal(new[] { new Vector3(0, 10, -125), new Vector3(0, 4, 0) }, new[] { T("hookBase").localPosition, T("hook").localPosition });
        Assert.Equal(T("hookBase").position, line.GetPosition(0));
    }

    [Fact]
    public void TruckCraneMovesWithinLimits()
    {
        var root = Machine(CarType.CraneAuto);
        var slew = Part("Base", root.transform);
        var boom = Part("Boom", slew.transform, 0, 2);
        var second = Part("Second", boom.transform, 1);
        var third = Part("Third", second.transform, 1);
        var fourth = Part("Fourth", third.transform, 1);
        root.AddComponent<LineRenderer>();
        Set(root.AddComponent<CraneAutoController>(), "basePart", slew.transform, "partFirst", boom.transform,
            "partSecond", second.transform, "partThird", third.transform, "partFourth", fourth.transform,
            "hook", Part("Hook", fourth.transform, 0, -1).transform, "hookBase", fourth.transform, "regulator", root.transform,
            "physicHook", Part("PhysicHook", root.transform), "partFisrtEvent", "Boom", "partSecondEvent", "Sections",
            "partThirdEvent", "Hook", "HOOK_MAX_POSITION", 0.5f);
        var control = Spawn(CarType.CraneAuto).GetComponent<CraneAutoController>();
        var physicHook = Get<GameObject>(control, "physicHook");
        Transform T(string field) => Get<Transform>(control, field);

        Slide("Hook", 0, 1);
        Assert.InRange(T("hook").position.y, 1.24f, 1.3f);
        Slide("Hook", 1, 1);
        // -0.5 is HOOK_MAX_POSITION negated.
        Assert.Equal(-0.5f, T("hook").localPosition.y, 4);
        Hold("CraneAutoHorizontal", 0.1f, 1);
        Assert.Equal(20, T("basePart").localEulerAngles.y, 2);
        Slide("Sections", 1, 3);
        // Extending moves partSecond from 1 to 6.5, and partThird and partFourth from 1 to 7.5,
        // all along local x.
        Assert.Equal(new[] { 6.5f, 7.5f, 7.5f }, new[] { T("partSecond").localPosition.x, T("partThird").localPosition.x, T("partFourth").localPosition.x });
        Slide("Boom", 1, 4);
        Assert.InRange(Roll(T("partFirst")), 69.6f, 70);
        Slide("Boom", 0, 4);
        Assert.InRange(Roll(T("partFirst")), 0, 0.4f);
        Assert.Equal(T("hook").position, control.GetComponent<LineRenderer>().GetPosition(1));
        // The physic hook stays at (0, 1, 0) when the car moves, and ClearCar still destroys it.
        control.transform.position += new Vector3(0, 0, 10);
        Assert.Equal(new Vector3(0, 1, 0), physicHook.transform.position);
        Cars.ClearCar();
        Assert.True(physicHook == null);
    }

    /// <summary>
    /// The arm stands 2 up on the tower with the nozzle 6 ahead. The test expects its angle to stop
    /// at the ArmData limits, -30 and 60.
    /// </summary>
    private void Pump()
    {
        var root = Machine(CarType.ConcretePump);
        var tower = Part("Tower", root.transform);
        var arm = Part("Arm1", tower.transform, 0, 2);
        var nozzle = Part("Nozzle", arm.transform, 0, 0, 6);
        Box(nozzle, 1, true);
        Set(root.AddComponent<ConcretePumpController>(), "arms", new[] { new ArmData { arm = arm.transform, eventName = "Arm1", minAngle = -30, maxAngle = 60 } },
            "towerTransform", tower.transform, "towerRotateAxis", "PumpTower", "concreteSpawner", nozzle.AddComponent<ConcreteSpawner>(),
            "concreteFillParticle", Part("Jet", nozzle.transform), "concreteFillInputTag", "Pour", "hydraulicSound", root.AddComponent<AudioSource>());
    }

    private static ConcreteFillZone Pit(float z)
    {
        var go = Part("Pit", null, 0, 3, z);
        Box(go, 2, true);
        var surface = Part("Surface", go.transform, 0, -1);
        surface.SetActive(false);
        var zone = go.AddComponent<ConcreteFillZone>();
        Set(zone, "concreteSurface", surface, "concreteSurfaceMaxPos", go.transform);
        return zone;
    }

    [Fact]
    public void ConcretePumpPoursWhileHeldAndMovesWithinLimits()
    {
        Pump();
        var pit = Pit(6);
        var control = Spawn(CarType.ConcretePump).GetComponent<ConcretePumpController>();
        var surface = Get<GameObject>(pit, "concreteSurface");
        var jet = Get<GameObject>(control, "concreteFillParticle");

        Gui("Pour", 1);
        Host.Run(5);
        Assert.True(jet.activeSelf && surface.activeSelf);
        Gui("Pour", 0);
        Host.Run(1);
        Assert.False(jet.activeSelf);
        // The surface starts at y 2, one below a pit at 3. Five seconds of pouring lift it to 2.5,
        // and 5.1 s more fills the pit, which then hides.
        Assert.Equal(2.5f, surface.transform.position.y, 2);
        Slide("Pour", 1, 5.1f);
        Assert.False(pit.gameObject.activeSelf);

        Hold("PumpTower", 0.5f, 1);
        Assert.Equal(10, Get<Transform>(control, "towerTransform").localEulerAngles.y, 2);
        var arm = Get<ArmData[]>(control, "arms")[0].arm;
        Slide("Arm1", 1, 4);
        // The negated Pitch matches the ArmData angles: 60 at the top stop and -30 at the bottom.
        Assert.InRange(-Pitch(arm), 60, 60.41f);
        Slide("Arm1", 0, 6);
        Assert.InRange(-Pitch(arm), -30.41f, -30);
    }

    [Fact]
    public void MixerAndChargeCraneFillTheirZones()
    {
        var mixer = Machine(CarType.ConcreteMixer);
        // The chute is 3 behind the mixer and the charge crane 3 ahead of its car. From the spawn
        // point they sit over the pits at z -3 and z 3.
        var chute = Part("Chute", mixer.transform, 0, 2, -3);
        Box(chute, 1, true);
        Set(mixer.AddComponent<ConcreteMixerControl>(), "concreteFillInputTag", "Mix", "spawner", chute.AddComponent<ConcreteSpawner>(),
            "concreteFillParticle", Part("Jet", chute.transform), "tube", Part("Tube", mixer.transform).transform);
        var crane = Part("Crane", Machine(CarType.ChargeCar).transform, 0, 2, 3);
        Box(crane, 1, true);
        Set(crane.AddComponent<ChargeCrane>(), "steamParticles", Part("Steam", crane.transform));
        var pits = new[] { Pit(-13), Pit(3), Pit(-3) };

        var truck = Spawn(CarType.ConcreteMixer);
        Gui("Mix", 1);
        Host.Run(10.1f);
        Gui("Mix", 0);
        Assert.False(pits[2].gameObject.activeSelf);
        // Moving 10 back puts the chute over the pit at z -13.
        truck.transform.position += new Vector3(0, 0, -10);
        Host.Frame(0.02f);
        Gui("Mix", 1);
        Host.Run(1);
        Gui("Mix", 0);
        var car = Spawn(CarType.ChargeCar);
        Host.Run(0.98f);
        // The spawn frame plus 0.98 s gives the crane one second over the pit at z 3 before it
        // moves away.
        car.transform.position += new Vector3(0, 0, 10);
        Host.Run(1);
        // pits[..2] covers indices 0 and 1. One second of mixing or charging leaves each at level
        // 0.1, while 10.1 s of mixing filled pits[2].
        Assert.All(pits[..2], pit => Assert.Equal(0.1f, Get<float>(pit, "level"), 2));
        Assert.False(car.GetComponentInChildren<ChargeCrane>().steamParticles.activeSelf);
    }

    [Theory]
    [InlineData(0.39f, -1)]
    [InlineData(0.4f, 0)]
    [InlineData(0.61f, 1)]
    public void SlidersHaveADeadBand(float value, int direction)
    {
        CraneTower();
        Pump();
        var tower = Spawn(CarType.CraneTower).GetComponent<CraneTowerControl>();
        var arm = Get<ArmData[]>(Spawn(CarType.ConcretePump).GetComponent<ConcretePumpController>(), "arms")[0].arm;
        foreach (var tag in new[] { "Trolley", "Arm1" })
        {
            Gui(tag, value);
        }

        Host.Run(0.1f);
        Assert.Equal(direction, System.Math.Sign(tower.currentBaseHookOffset.z));
        Assert.Equal(direction, System.Math.Sign(-Pitch(arm)));
    }
}
