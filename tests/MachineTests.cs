/*
 * Tests each machine controller by building its prefab, spawning it, feeding GUI slider events or
 * input axes, and advancing host time in fixed frames. The assertions check part positions and
 * rotations, body velocity, track texture offsets, and sound and particle state. Most expected
 * numbers follow from a speed or limit and the time run, as the traced examples below show.
 */
using System;
using Construction;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MachineTests : MachineScene
{
    [Fact]
    public void PileDriverTurnsItsTowerAndMovesItsPartsFromTheSliders()
    {
        Rig(CarType.PileDriver);
        var car = Spawn(CarType.PileDriver);
        // The tower axis held at 1 for 0.5 s turns the tower 10 degrees, a rate of 20 degrees per
        // second.
        Host.SetAxis("Tower", 1f);
        SlideAll(1f);
        Host.Run(0.5f);
        Assert.Equal(10f, Child(car, "Tower").localEulerAngles.y, 3);
        // With every slider at 1 for 0.5 s, the drill rises from 0 to 2 and the tube from 5 to 7,
        // both at the default speed of 4 per second. The hook rises from 8 to 8.6.
        Assert.Equal(new[] { 2f, 7f, 8.6f }, Heights(car), new Near());
        Assert.True(car.GetComponentInChildren<AudioSource>().isPlaying);
    }

    [Fact]
    public void RigPartsStopAtTheirLimits()
    {
        Rig(CarType.PileDriver);
        var car = Spawn(CarType.PileDriver);
        foreach (var value in new[] { 1f, 0f })
        {
            SlideAll(value);
            Host.Run(5f);
            // After 5 s every part has stopped at a limit. At 1 the parts reach 10, 15 and 13. At
            // 0 they return to their starting heights of 0, 5 and 8, since the low limit is 0.
            Assert.Equal(new[] { 10f * value, 5f + 10f * value, 8f + 5f * value }, Heights(car));
        }
    }

    [Theory]
    [InlineData(CarType.PileDriver)]
    [InlineData(CarType.DrillCar)]
    public void DrillRisesAndTubeLowersOnlyWhileMoreThanAGapApart(CarType type)
    {
        // A low limit of -5 lets every part move below its starting height, so only the
        // drill-to-tube gap can stop them.
        Rig(type, -5f);
        var car = Spawn(type);
        Transform drill = Child(car, "Drill"), tube = Child(car, "Tube");
        Slide("Drill", 1f);
        Host.Run(2f);
        // After 2 s of rising, the drill stops 1.22 to 1.3 below the tube.
        Assert.InRange(tube.position.y - drill.position.y, 1.22f, 1.3f);
        Slide("Drill", 0.5f);
        // A drill slider of 0.5 holds the drill still. With the drill that close, a tube slider of
        // 0 does not lower the tube from 5.
        Slide("Tube", 0f);
        Host.Run(0.5f);
        Assert.Equal(5f, tube.localPosition.y);
        Slide("Drill", 0f);
        Host.Run(0.5f);
        // Once the drill has lowered, the pile driver's tube must also have moved down. The drill
        // car's tube is not checked.
        Assert.True(drill.localPosition.y < 2f && (type == CarType.DrillCar || tube.localPosition.y < 5f));
    }

    [Theory]
    [InlineData(0.39f, -1)]
    [InlineData(0.4f, 0)]
    [InlineData(0.61f, 1)]
    public void RigSlidersMoveOnlyOutsideTheirDeadBand(float value, int sign)
    {
        foreach (var type in new[] { CarType.PileDriver, CarType.DrillCar })
        {
            Rig(type, -5f);
            var car = Spawn(type);
            SlideAll(value);
            Host.Frame(0.02f);
            for (var i = 0; i < (type == CarType.PileDriver ? 3 : 1); i++)
            {
                Assert.Equal(sign, Math.Sign(Heights(car)[i] - new[] { 0f, 5f, 8f }[i]));
            }
        }
    }

    [Theory]
    [InlineData(CarType.PileDriver, -150f, true)]
    [InlineData(CarType.DrillCar, -150f, true)]
    [InlineData(CarType.DrillCar, -140f, false)]
    public void DrillingDeeperThan140BlocksTheTowerAndTheDriveMode(CarType type, float min, bool blocked)
    {
        // A drill speed of 400 takes the drill to its low limit within the 1 s run. A limit of
        // -150 blocks the tower and the mode switch; -140 does not.
        Rig(type, min, 400f);
        var car = Spawn(type);
        Slide("Drill", 0f);
        Host.Run(1f);
        Host.SetAxis("Tower", 1f);
        Cars.SwitchDrivingMode();
        Host.Run(0.5f);
        Assert.Equal(blocked, Cars.BlockedDriveMode);
        Assert.Equal(blocked ? DrivingMode.WorkMode : DrivingMode.DriveMode, Cars.GetDriveMode);
        // When blocked, the tower stays at 0 even with the axis held. Unblocked, it turns 10
        // degrees in 0.5 s.
        Assert.Equal(blocked ? 0f : 10f, Child(car, "Tower").localEulerAngles.y, 3);
        Slide("Drill", 1f);
        Host.Run(1f);
        Cars.SwitchDrivingMode();
        // Raising the drill clears the block, so the next switch goes to drive mode. In the
        // unblocked case the car was already in drive mode, so the switch returns it to work mode.
        Assert.Equal(blocked ? DrivingMode.DriveMode : DrivingMode.WorkMode, Cars.GetDriveMode);
        // The parts moved on every frame: the hydraulic clip was started once and played through.
        Assert.Equal(1, car.GetComponentInChildren<AudioSource>().playCount);
    }

    [Theory]
    [InlineData(CarType.DrillCar, -0.02f)]
    [InlineData(CarType.DrillCar, -5f)]
    [InlineData(CarType.PileDriver, -5f)]
    public void RigTracksTurnBackWhenDrivingBackWithTheStickBack(CarType type, float speed)
    {
        Rig(type);
        var car = Spawn(type, DrivingMode.DriveMode);
        Host.SetAxis(type == CarType.DrillCar ? "DrillCarMovingVertical" : "PileDriverMovingVertical", -1f);
        car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, speed);
        Host.Frame(0.02f);
        Component rig = type == CarType.DrillCar ? car.GetComponent<DrillCarControl>() : car.GetComponent<PileDriverTowerControl>();
        // One 0.02 s frame moves the left track offset by minus speed times 0.02. For -5 that is
        // 0.1; for -0.02 it is 0.0004.
        Assert.Equal(-speed * 0.02f, Host.Get<Material>(rig, "leftTrack").mainTextureOffset.y, 6);
    }

    private void Paver()
    {
        NewCar(CarType.AsphaltPower);
        var strip = Host.Prefab("Asphalt");
        strip.AddComponent<Asphalt>();
        Add<AsphaltPaverControl>(Prefab.transform, "workArm", Part("Arm"), "armEventTag", "Arm", "asphaltPrefab", strip,
            "asphaltPlacer", Add<PlacerMech>(Part("Placer")), "hydraulicSound", Add<AudioSource>(Part("Sound")));
    }

    [Fact]
    public void PaverLaysAStripAsLongAsTheDistanceDrivenWhileItsArmIsDown()
    {
        Paver();
        var car = Spawn(CarType.AsphaltPower);
        var body = car.GetComponent<Rigidbody>();
        var physics = car.GetComponent<RCCCarControllerV2>();
        var placer = car.GetComponentInChildren<PlacerMech>();
        // The arm goes down first, and only then does the car drive. After 10 units per second for
        // 3 s the strip's z scale is 3, one tenth of the distance driven.
        Slide("Arm", 0f);
        Host.Run(3f);
        body.velocity = new Vector3(0f, 0f, 10f);
        Host.Run(3f);
        body.velocity = Vector3.zero;
        Host.Frame(0.02f);
        var strip = Object.FindObjectOfType<Asphalt>().transform;
        Assert.Equal(3f, strip.localScale.z, 3);
        // While the placer is laying, the car physics has excavator rotation disabled. Both return
        // to false once the arm is up.
        Assert.True(physics.excavatorRotateDisable && placer.IsPlacing);
        Slide("Arm", 0.5f);
        Host.Run(3f);
        body.velocity = new Vector3(0f, 0f, 10f);
        Host.Run(1f);
        Assert.Equal(3f, strip.localScale.z, 3);
        Assert.False(physics.excavatorRotateDisable || placer.IsPlacing);
    }

    [Fact]
    public void PaverArmTurnsWithinFiveDegreesAndLaysFromNearlyFullyDownToPast3Point5()
    {
        Paver();
        var car = Spawn(CarType.AsphaltPower);
        var arm = Child(car, "Arm");
        var placer = car.GetComponentInChildren<PlacerMech>();
        // The arm turns only about its x axis, so the angle in degrees is 2·asin(x) of its local
        // rotation.
        Func<double> angle = () => 2 * Math.Asin(arm.localRotation.x) * 180 / Math.PI;
        car.transform.position = new Vector3(0f, 0f, 20f);
        Slide("Arm", 0f);
        RunUntil(() => placer.IsPlacing);
        // Laying begins at 4.9 to 4.94 degrees, just before the arm's full turn of about 5
        // degrees.
        Assert.InRange(angle(), 4.9, 4.94);
        Host.Run(1f);
        var down = angle();
        Assert.InRange(down, 4.999, 5.041);
        Slide("Arm", 1f);
        car.transform.position = new Vector3(0f, 0f, 35f);
        Host.Run(1f);
        // With the slider at 1 the arm keeps its angle. Moving the car from z 20 to 35, a distance
        // of 15, gives a strip scale of 1.5, the same tenth as above.
        Assert.Equal(down, angle());
        Assert.Equal(1.5f, Object.FindObjectOfType<Asphalt>().transform.localScale.z, 3);
        Slide("Arm", 0.5f);
        RunUntil(() => !placer.IsPlacing);
        // At 0.5 the arm turns back. Laying stops between 3.46 and 3.5 degrees, and after 3 more
        // seconds the arm is at about 0.
        Assert.InRange(angle(), 3.46, 3.5);
        Host.Run(3f);
        Assert.InRange(angle(), -0.041, 0.001);
    }

    [Fact]
    public void RollerTurnsAndSpinsItsRollsFromTheWheels()
    {
        NewCar(CarType.Roller);
        var wheels = Prefab.GetComponent<RCCCarControllerV2>();
        wheels.FrontLeftWheelCollider = Add<WheelCollider>(Part("FrontWheel"));
        wheels.RearLeftWheelCollider = Add<WheelCollider>(Part("RearWheel"));
        var device = Part("FrontDevice");
        Add<RollerControl>(Prefab.transform, "frontRoll", Part("FrontRoll", 0f, 0f, 0f, device), "frontRollDevice", device, "rearRoll", Part("RearRoll"));
        var car = Spawn(CarType.Roller, DrivingMode.DriveMode);
        wheels = car.GetComponent<RCCCarControllerV2>();
        wheels.FrontLeftWheelCollider.steerAngle = 15f;
        wheels.FrontLeftWheelCollider.rpm = 50f;
        wheels.RearLeftWheelCollider.rpm = 25f;
        Host.Run(0.2f);
        Assert.Equal(15f, Child(car, "FrontDevice").localEulerAngles.y, 3);
        // 50 rpm is 300 degrees per second, so 0.2 s turns the front roll 60 degrees. The rear
        // roll at 25 rpm turns 30, and the front device copies the 15-degree steer angle.
        Assert.Equal(60f, Child(car, "FrontRoll").localEulerAngles.x, 2);
        Assert.Equal(30f, Child(car, "RearRoll").localEulerAngles.x, 2);
    }

    private void Carrier()
    {
        NewCar(CarType.SLJ900);
        var carrier = Prefab.AddComponent<SLJ900Controller>();
        Transform first = Part("Binder1"), second = Part("Binder2", 2f, 0f, 2f);
        // Binder 1 sits at the origin, binder 2 at (2, 0, 2), and the span at height 0.5. Each
        // binder gets a trigger lock one unit below it.
        Set(carrier, "binderFirst", first, "binderSecond", second, "spanElevator", Part("Span", 0f, 0.5f, 1f), "MoveChasisEvent", "Chassis",
            "BinderFirstEvent", "Binder1", "BinderSecondEvent", "Binder2", "SpanElevatorEvent", "Span");
        foreach (var binder in new[] { first, second })
        {
            var hold = Part("Lock", 0f, -1f, 0f, binder);
            Box(hold.gameObject, 0.5f, true);
            Add<ColonLock>(hold, "slj900Controller", carrier, "index", binder == first ? 0 : 1);
        }
    }

    private static void Column(float x, float z)
    {
        // Columns carry the tag "Colon" and a solid box one unit down, where a binder's lock can
        // touch it.
        var column = new GameObject("Column") { tag = "Colon" };
        column.transform.position = new Vector3(x, -1f, z);
        Box(column, 1f, false);
    }

    [Fact]
    public void BridgeCarrierSlidesToTheNextColumnAndLiftsTheSpanThere()
    {
        Carrier();
        Column(0f, 0f);
        Column(2f, 10f);
        var car = Spawn(CarType.SLJ900);
        var span = Child(car, "Span");
        Slide("Chassis", 1f);
        Host.Run(2f);
        // With columns at z 0 and z 10, the chassis slides forward until it stops between 7.25 and
        // 8.05. The body is then kinematic, rotation is disabled, and binder 1 is no longer found
        // under the car.
        Assert.InRange(car.transform.position.z, 7.25f, 8.05f);
        Assert.True(car.GetComponent<RCCCarControllerV2>().excavatorRotateDisable && car.GetComponent<Rigidbody>().isKinematic);
        Assert.Null(Child(car, "Binder1"));
        Slide("Span", 1f);
        Host.Run(4f);
        Assert.InRange(span.position.y - car.transform.position.y, 1.52f, 1.53f);
    }

    [Fact]
    public void ChassisSlidesOnlyWhileTheFirstBinderAloneHoldsWithinItsRange()
    {
        Carrier();
        var car = Spawn(CarType.SLJ900);
        Slide("Chassis", 1f);
        Slide("Span", 1f);
        Host.Run(0.5f);
        // With no column under binder 1, the chassis does not move. Once one column holds binder 1
        // alone, it slides forward to about 28 and back to about -1.5 to -1.95. The span stays at
        // 0.5 throughout, because only one binder holds.
        Assert.Equal(0f, car.transform.position.z);
        Column(0f, 0f);
        Host.Run(3f);
        Assert.InRange(car.transform.position.z, 28f, 28.45f);
        Slide("Chassis", 0f);
        Host.Run(3f);
        Assert.InRange(car.transform.position.z, -1.95f, -1.5f);
        Assert.Equal(0.5f, Child(car, "Span").localPosition.y);
    }

    [Fact]
    public void BindersTurnWithinTheirLimitsLetGoPastATenthAndTheSpanMovesOnlyWhileBothHold()
    {
        Carrier();
        Column(0f, 0f);
        Column(2f, 2f);
        var car = Spawn(CarType.SLJ900);
        Transform first = Child(car, "Binder1"), second = Child(car, "Binder2"), span = Child(car, "Span");
        var body = car.GetComponent<Rigidbody>();
        Slide("Span", 0f);
        Host.Run(4f);
        // With both binders held, the span lowers to 0.09 to 0.1 and the body becomes kinematic.
        Assert.InRange(span.localPosition.y, 0.09f, 0.1f);
        Assert.True(body.isKinematic);
        Slide("Span", 0.5f);
        Slide("Binder1", 1f);
        Slide("Binder2", 0f);
        RunUntil(() => !body.isKinematic);
        // The body stops being kinematic once binder 1 has turned past a quaternion x of about
        // -0.1.
        Assert.InRange(first.localRotation.x, -0.12f, -0.1f);
        Host.Run(3f);
        Assert.InRange(first.localRotation.x, -0.7f, -0.69f);
        Assert.InRange(second.localRotation.x, 0.59f, 0.6f);
        // After 3 s, binder 1 reaches a quaternion x of about -0.7 (Euler x 271.1) and binder 2
        // about 0.59. With only one binder holding, span input no longer moves the span.
        Assert.Equal(271.1f, first.localEulerAngles.x, 0);
        Assert.False(body.isKinematic);
        Assert.NotNull(Child(car, "Binder1"));
        Slide("Span", 1f);
        Host.Run(1f);
        Assert.InRange(span.localPosition.y, 0.09f, 0.1f);
        Slide("Binder1", 0f);
        Slide("Binder2", 1f);
        Host.Run(3f);
        Assert.Equal(new[] { 0f, 0f }, new[] { first.localRotation.x, second.localRotation.x });
        // Turning both binders back to 0 makes them hold again, and the body is kinematic once
        // more.
        Assert.True(body.isKinematic);
    }

    [Fact]
    public void BoringMachinePushesOnlyWhileItsAxisIsPushed()
    {
        NewCar(CarType.BoringMachine);
        Add<BoringMachineControl>(Prefab.transform, "digger", Part("Digger"), "particlesBoring", new[] { Add<ParticleSystem>(Part("Dust")) },
            "audioBoring", Add<AudioSource>(Part("Sound")), "BoringMachineRotateAxis", "Boring");
        var car = Spawn(CarType.BoringMachine);
        var body = car.GetComponent<Rigidbody>();
        Host.SetAxis("Boring", 1f);
        Host.Run(1f);
        // The push axis gives a velocity of -2 along x and starts the dust and sound. Reversing
        // the axis stops both effects, while the body's velocity stays at -2.
        Assert.Equal(-2f, body.velocity.x, 3);
        Assert.True(car.GetComponentInChildren<ParticleSystem>().isPlaying && car.GetComponentInChildren<AudioSource>().isPlaying);
        Host.SetAxis("Boring", -1f);
        Host.Run(1f);
        Assert.Equal(-2f, body.velocity.x, 3);
        Assert.False(car.GetComponentInChildren<ParticleSystem>().isPlaying || car.GetComponentInChildren<AudioSource>().isPlaying);
    }

    [Fact]
    public void BallastRegulatorMovesForwardAboveSixTenthsWithinItsRange()
    {
        NewCar(CarType.BallastRegulatingPBR500);
        Add<BallastRegulatingControll>(Prefab.transform, "MoveEventTag", "Move", "speed", 400f,
            "particles", new[] { Add<ParticleSystem>(Part("Dust")) }, "audioMove", Add<AudioSource>(Part("Sound")));
        var car = Spawn(CarType.BallastRegulatingPBR500);
        var dust = car.GetComponentInChildren<ParticleSystem>(true);
        Host.SetAxis("Move", 1f);
        Host.Run(1f);
        // At speed 400 with the axis at 1 for 1 s, the machine reaches z 400. At 0.6 it does not
        // move and the dust object is off. The final 2 s would add 800, but the position stops at
        // 1000.
        Assert.Equal(400f, car.transform.position.z, 2);
        Assert.True(dust.isPlaying && dust.gameObject.activeSelf && car.GetComponentInChildren<AudioSource>().isPlaying);
        Host.SetAxis("Move", 0.6f);
        Host.Run(1f);
        Assert.Equal(400f, car.transform.position.z, 2);
        Assert.False(dust.gameObject.activeSelf || car.GetComponentInChildren<AudioSource>().isPlaying);
        Host.SetAxis("Move", 1f);
        Host.Run(2f);
        Assert.Equal(1000f, car.transform.position.z);
    }

    [Fact]
    public void TracksScrollWithSpeedAndSteering()
    {
        Material left = new Material(), right = new Material(), track = new Material();
        Add<BulldozerControl>(NewCar(CarType.Bulldozer).transform, "leftTrack", left, "rightTrack", right);
        Add<TankCaterpillar>(NewCar(CarType.Tank).transform, "trackMaterial", track, "speed", 1f);
        var vertical = ExcavatorInputManager.movingVerticalName;
        foreach (var type in new[] { CarType.Bulldozer, CarType.Tank })
        {
            // The same material objects are used on each pass, so both machines' passes add to the
            // offsets compared at the end.
            var body = Spawn(type, DrivingMode.DriveMode).GetComponent<Rigidbody>();
            body.velocity = new Vector3(0f, 0f, -5f);
            Host.SetAxis(vertical, -1f);
            Host.Run(1f);
            body.velocity = Vector3.zero;
            Host.SetAxis(vertical, 0.29f);
            Host.SetAxis(ExcavatorInputManager.movingHorizontalName, 0.5f);
            Host.Run(1f);
            Host.SetAxis(vertical, 0.3f);
            Host.Run(1f);
        }
        Assert.Equal(new[] { 0.125f, 0.375f, -4.5f }, new[] { left.mainTextureOffset.x, right.mainTextureOffset.x, track.mainTextureOffset.y }, new Near());
    }

    [Fact]
    public void HydraulicRodsFollowTheirJointPoints()
    {
        NewCar(CarType.LoaderL550);
        Transform pivot = Part("Pivot"), cylinder = Part("Cylinder"), joint = Part("Joint", 0f, 0f, 4f, Part("Arm"));
        Add<RotateCarHydroMech>(cylinder, "jointPointSource", pivot, "jointPointDestination", joint);
        Add<MoveCarHydroMech>(Part("Piston", 0f, 0f, 1f, cylinder), "jointPointSource", pivot, "jointPointDestination", joint);
        var turned = Part("Turned", 0f, 0f, 1f, cylinder);
        turned.localRotation = Quaternion.Euler(0f, 90f, 0f);
        Add<MoveCarHydroMech>(turned, "jointPointSource", pivot, "jointPointDestination", joint);
        var car = Spawn(CarType.LoaderL550);
        var arm = Child(car, "Arm");
        arm.localPosition = new Vector3(0f, 0f, 1f);
        arm.localRotation = Quaternion.Euler(-30f, 0f, 0f);
        Host.Run(0.1f);
        var forward = Child(car, "Cylinder").forward;
        // The joint ends at (0, 2, 4.464): the arm's position (0, 0, 1) plus (0, 4·sin 30°, 4·cos
        // 30°). That is 4.892 from the pivot, so the cylinder faces (0, 2, 4.464)/4.892. The
        // piston moves by the change in length, from 1 to 1 + (4.892 − 4) = 1.892.
        Assert.Equal(new[] { 0f, 2f / 4.892f, 4.464f / 4.892f, 1.892f }, new[] { forward.x, forward.y, forward.z, Child(car, "Piston").localPosition.z }, new Near());
        // A rod turned on its cylinder still moves along the joint in the cylinder's space.
        Assert.True((Child(car, "Turned").localPosition - Child(car, "Piston").localPosition).magnitude < 1e-3f);
    }

    [Fact]
    public void DontLiftUpFreezesTheBodyWhileDrivingAndCapsItsHeightAtWork()
    {
        NewCar(CarType.CraneAuto).AddComponent<DontLiftUp>();
        var car = Spawn(CarType.CraneAuto, DrivingMode.DriveMode);
        var body = car.GetComponent<Rigidbody>();
        body.velocity = new Vector3(1f, 5f, 1f);
        Host.Run(1f);
        // In drive mode the body stays at the origin despite its velocity. In work mode it rises
        // only to 0.1, and a downward velocity still carries it to y -5 in 1 s.
        Assert.Equal(Vector3.zero, car.transform.position);
        Cars.SwitchDrivingMode();
        Host.Run(1f);
        Assert.True((car.transform.position - new Vector3(0f, 0.1f, 0f)).magnitude < 1e-3f);
        body.velocity = new Vector3(0f, -5f, 0f);
        Host.Run(1f);
        Assert.Equal(-5f, car.transform.position.y, 3);
    }
}
