/*
 * Tests how content moves between machines, piles, terrain and zones. Pile places a content load
 * with a Box, while Loader and Truck build a frontal loader and a dump truck. Each test works a
 * machine's controls, or tilts a lone scoop. It then checks storages, pile counts, Deliveries
 * lists, terrain heights and particle plays.
 */
using Construction;
using UnityEngine;
using Xunit;

public class CargoTests : CarScene
{
    /// <summary>
    /// All parts are shown, so a pile of n parts starts with n units. The scoop theory below shows
    /// that a terrain pile can be loaded from again.
    /// </summary>
    private static Content Pile(ContentType type, float x, float y, float z, int parts = 0, bool terrain = false)
    {
        var pile = Load(null, type, parts, parts);
        pile.transform.position = new Vector3(x, y, z);
        Box(pile.gameObject, 1, true);
        Set(pile, "terrainContent", terrain);
        return pile;
    }

    /// <summary>
    /// The scoop sits 1 up and 3 ahead of the root, holding a two-part Macadam storage.
    /// </summary>
    private GameObject Loader()
    {
        var root = Machine(CarType.LoaderL550);
        var arm = Part("Arm", root.transform, 0, 1, 1);
        var scoop = Part("Scoop", arm.transform, 0, 0, 2);
        Box(scoop, 1, true);
        Storage(scoop, ContentType.Macadam, 2);
        Set(root.AddComponent<FrontalLoaderControl>(), "arm", arm.transform, "scoop", scoop.AddComponent<FrontalLoaderScoop>(),
            "armAxisName", "Arm", "scoopAxisName", "Scoop");
        return root;
    }

    /// <summary>
    /// The body sits 2 behind the root with a three-part Ground storage, plus an
    /// UnloadingContentZone that tests feed directly. The truck spawns here, so any other machine
    /// must be registered before Truck is called.
    /// </summary>
    private Car Truck()
    {
        var root = Machine(CarType.Truck);
        var body = Part("Body", root.transform, 0, 1, -2);
        Box(body, 2, true);
        Set(root.GetComponent<Car>(), "carContentStorage", Storage(body, ContentType.Ground, 3));
        body.AddComponent<UnloadingContentZone>();
        Set(body.AddComponent<ContainerControl>(), "particles", new[] { body.AddComponent<ParticleSystem>() });
        Set(root.AddComponent<TrackControl>(), "scoopAxisName", "Body", "body", body.transform);
        return Spawn(CarType.Truck);
    }

    [Fact]
    public void ExcavatorDigsTerrainIntoAZone()
    {
        Excavator();
        var land = new TerrainData();
        var heights = new float[33, 33];
        heights[16, 16] = 0.5f;
        // A flat 33 by 33 height map with one raised point, 0.5, at its centre.
        land.SetHeights(0, 0, heights);
        Host.Build(() =>
        {
            var terrain = Add<Terrain>("Terrain");
            terrain.transform.position = new Vector3(-500, 0, -500);
            terrain.terrainData = land;
            Set(terrain.gameObject.AddComponent<TerrainDeformer>(), "terrain", terrain);
        });
        Pile(ContentType.Ground, 0, 2, 3, terrain: true);
        var truck = Zone(3, 2, 0);
        var scoop = Spawn(CarType.Excavator, DrivingMode.WorkMode).GetComponentInChildren<ExcavatorScoop>();
        var storage = scoop.GetComponent<VisualContentStorage>();

        Hold("Scoop", 1, 1.2f);
        Hold("Scoop", -1, 1.2f);
        Assert.Equal(ContentType.Ground, storage.CurrentContent.Type);
        // One dig lowers that point from 0.5 to 0.49.
        Assert.Equal(0.49f, land.GetHeights(16, 16, 1, 1)[0, 0], 3);
        // At 20 degrees a second, 4.5 s turns the tower 90 degrees. This swings the scoop from 3
        // ahead to 3 to the right, over the zone at x 3.
        Hold("ExcavatorHorizontal", 1, 4.5f);
        Hold("Scoop", 1, 0.6f);
        Assert.Equal(new[] { ContentType.Ground }, truck.Types);
        Assert.Null(storage.CurrentContent);
        Assert.Equal(1, scoop.GetComponent<ParticleSystem>().playCount);
    }

    [Fact]
    public void FrontalLoaderCarriesContentWithinItsAngles()
    {
        Loader();
        var pile = Pile(ContentType.Macadam, 0, 2, 3, 2);
        var bunker = Zone(0, 2, 13);
        var car = Spawn(CarType.LoaderL550);
        var arm = Get<Transform>(car.GetComponent<FrontalLoaderControl>(), "arm");
        var scoop = car.GetComponentInChildren<FrontalLoaderScoop>().transform;

        Hold("Scoop", 1, 3);
        // One scoop pass takes one of the pile's two units.
        Assert.Equal(new[] { 1, 1 }, new[] { scoop.GetComponent<VisualContentStorage>().CurrentContent.Count, pile.Count });
        // This puts the scoop at z 13, over the bunker.
        car.transform.position += new Vector3(0, 0, 10);
        Hold("Scoop", -1, 8);
        Hold("Arm", 1, 8);
        Assert.Equal(new[] { ContentType.Macadam }, bunker.Types);
        // These are the stops: the arm runs from 0 to 70, and the scoop from -110 to 40 relative
        // to the arm.
        Assert.Equal(new[] { 70f, -110f }, new[] { Pitch(arm), Pitch(scoop) });
        Hold("Arm", -1, 8);
        Hold("Scoop", 1, 8);
        Assert.Equal(new[] { 0f, 40f }, new[] { Pitch(arm), Pitch(scoop) });
    }

    [Fact]
    public void CraneHookCarriesAPanelToAZone()
    {
        CraneTower();
        var panel = Pile(ContentType.Panel, 0, 2, 5);
        var roof = Zone(0, 2, 10);
        var storage = Spawn(CarType.CraneTower).GetComponentInChildren<Hook>().GetComponent<VisualContentStorage>();

        Slide("TowerHook", 0, 0.4f);
        Assert.Equal(ContentType.Panel, storage.CurrentContent.Type);
        Assert.False(panel.gameObject.activeSelf);
        // Raised again, the hook moves out with the trolley for 0.25 s and lowers onto the zone at
        // z 10, which takes the panel.
        Slide("TowerHook", 1, 0.4f);
        Slide("Trolley", 1, 0.25f);
        Slide("TowerHook", 0, 0.4f);
        Assert.Equal(new[] { ContentType.Panel }, roof.Types);
        Assert.Null(storage.CurrentContent);
    }

    [Fact]
    public void DumpBodyDumpsAllWhenTiltedPast60()
    {
        var hill = Zone(0, 2, -4, 3);
        var car = Truck();
        var body = car.GetComponentInChildren<ContainerControl>();
        for (var i = 0; i < 3; i++)
        {
            body.GetComponent<UnloadingContentZone>().ReceiveContent(ContentType.Ground);
        }

        Assert.Equal(3, car.ContentStorage.CurrentContent.Count);
        // 2.9 s of tilting stays under 60 degrees and gives nothing. The next second passes 60,
        // and all three units go at once with one particle play, the body stopping at 70.
        Hold("Body", 1, 2.9f);
        Assert.Empty(hill.Types);
        Hold("Body", 1, 1);
        Assert.Equal(3, hill.Types.Count);
        Assert.Null(car.ContentStorage.CurrentContent);
        Assert.Equal(1, body.GetComponent<ParticleSystem>().playCount);
        Assert.Equal(70, Pitch(body.transform));
        Hold("Body", -1, 4);
        Assert.Equal(0, Pitch(body.transform));
    }

    [Fact]
    public void HillFillsFromPlatformAndMatchingContent()
    {
        var wtw = Machine(CarType.WM500U_WTW);
        var platform = Part("Platform", wtw.transform, 0, 1);
        Box(platform, 1, true);
        Set(wtw.GetComponent<Car>(), "carContentStorage", Storage(platform, ContentType.Ground));
        platform.AddComponent<WTWRailPlatform>();
        var hill = Part("Hill", null, 0, 0, 10);
        var zone = Part("Zone", hill.transform, 0, 2);
        Box(zone, 3, true);
        zone.AddComponent<FreeContentReceiver>();
        var creator = hill.AddComponent<ContentCreator>();
        Set(creator, "hillContent", Load(null, ContentType.Ground, 2), "hideZoneAfterFill", true);
        var rocks = new[] { Pile(ContentType.Sand, 0, 6, 10), Pile(ContentType.Ground, 0, 6, 10) };
        var task = Part("Task", null).AddComponent<ExtInitSelfContent>();
        Set(task, "contentType", ContentType.Ground, "count", 1);
        var car = Spawn(CarType.WM500U_WTW);
        task.StartTask();

        // Moving 10 forward puts the platform over the hill zone. The hill then holds 1 unit, and
        // the car's storage is empty.
        car.transform.position += new Vector3(0, 0, 10);
        Host.Run(0.1f);
        Assert.Equal(1, creator.hillContent.Count);
        Assert.Null(car.ContentStorage.CurrentContent);
        foreach (var rock in rocks)
        {
            rock.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0, -5, 0);
        }

        Host.Run(0.5f);
        Assert.All(rocks, rock => Assert.False(rock.gameObject.activeSelf));
        // Both falling rocks disappear. The platform unit and one rock make up the two-part load,
        // and hideZoneAfterFill hides the zone.
        Assert.True(creator.hillContent.IsFilled);
        Assert.False(zone.activeSelf);

        // A load consumed past empty takes its first part again.
        for (var i = 0; i < 3; i++)
        {
            creator.hillContent.Consume();
        }
        creator.hillContent.Receive();
        Assert.Equal(1, creator.hillContent.Count);
    }

    [Theory]
    [InlineData(false, true, new[] { 56f, 11f, 9f, 19f, 21f, 56f, 0f }, "0011001", 1)]
    [InlineData(false, true, new[] { 54f, 0f }, "00", 0)]
    [InlineData(false, false, new[] { 60f, 0f, 30f, 60f, 0f }, "01000", 1)]
    [InlineData(true, true, new[] { 34.9f, 35.1f, -29.9f, -30.1f }, "0110", 1)]
    public void ScoopTiltThresholdsAndTerrainNeverUsedUp(bool loader, bool terrain, float[] tilts, string loaded, int given)
    {
        var go = Part("Scoop", null, 0, 2);
        go.AddComponent<Rigidbody>();
        Box(go, 1, true);
        Storage(go, ContentType.Sand);
        ScoopControl scoop = loader ? go.AddComponent<FrontalLoaderScoop>() : go.AddComponent<ExcavatorScoop>();
        if (!loader)
        {
            Set(scoop, "groundParticle", go.AddComponent<ParticleSystem>());
        }

        // The pile and the zone share the scoop's spot, so each tilt alone decides loading and
        // giving.
        Pile(ContentType.Sand, 0, 2, 0, terrain: terrain);
        var zone = Zone(0, 2, 0);
        Host.Frame(0.02f);
        var states = "";
        foreach (var tilt in tilts)
        {
            scoop.transform.localRotation = loader ? Quaternion.Euler(-tilt, 0, 0) : Quaternion.Euler(0, 0, tilt);
            Host.Frame(0.02f);
            states += scoop.GetComponent<VisualContentStorage>().CurrentContent == null ? "0" : "1";
        }

        Assert.Equal(loaded, states);
        Assert.Equal(given, zone.Types.Count);
    }

    [Fact]
    public void DumpBodyGivesOneUnitPerZoneEntered()
    {
        var hill = Zone(0, 2, -4, 3);
        var car = Truck();
        var body = car.GetComponentInChildren<ContainerControl>();
        // false switches the body from dumping everything at once to giving one unit per zone
        // entry.
        body.SetEmptyAllContentState(false);
        body.GetComponent<UnloadingContentZone>().ReceiveContent(ContentType.Ground);
        body.GetComponent<UnloadingContentZone>().ReceiveContent(ContentType.Sand);

        Hold("Body", 1, 4);
        Assert.Equal(new[] { ContentType.Ground }, hill.Types);
        Assert.Equal(1, car.ContentStorage.CurrentContent.Count);
        // Leaving for one frame and coming back counts as a new entry, which gives the next unit,
        // Sand.
        car.transform.position += new Vector3(0, 0, 10);
        Host.Frame(0.02f);
        car.transform.position -= new Vector3(0, 0, 10);
        Host.Run(0.1f);
        Assert.Equal(2, hill.Types.Count);
        // Empty now: entering again gives nothing.
        car.transform.position += new Vector3(0, 0, 10);
        Host.Frame(0.02f);
        car.transform.position -= new Vector3(0, 0, 10);
        Host.Run(0.1f);
        Assert.Equal(2, hill.Types.Count);
    }
}
