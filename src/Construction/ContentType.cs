/*
 * Kinds of content used by ContentStorages.Type and by receive callbacks, with explicit values
 * that keep each member's number fixed regardless of declaration order.
 */
namespace Construction
{
    public enum ContentType
    {
        /// <summary>
        /// None is zero, the value an unset ContentType field such as ContentStorages.Type holds by
        /// default.
        /// </summary>
        None = 0,
        TrashWood = 1,
        Ground = 2,
        Macadam = 3,
        Rails = 4,
        CarWTW = 5,
        Tube = 6,
        Pile = 7,
        Panel = 8,
        Roof = 9,
        Trash = 10,
        PileTube = 11,
        BridgeBeam = 12,
        Excavator = 13,
        BridgeRoad = 14,
        PileDriver = 15,
        CraneAuto = 16,
        ConcretePump = 17,
        Window = 18,
        Door = 19,
        Asphalt = 20,
        Bulldozer = 21,
        AsphaltPaver = 22,
        Roller = 23,
        BridgeArm = 24,
        HugeBridgeRoad = 25,
        Shuttle = 26,
        Rocket = 27,
        FuelTank = 28,
        BulldozerKomatsu = 29,
        Cobbles = 30,
        LoadedOpenContainer = 31,
        OpenContainer = 32,
        LoadedCobblesOpenContainer = 33,
        Sand = 34,
        APT_1500_RC = 35,
        MacadamFull = 36,
        SunBattery = 37,
        MilitaryContainer = 38,
        Tank = 39,
        Tomahawk = 40,
        Fence = 41,
        Slab = 42,
        /// <summary>
        /// The next unused value after this member is 44.
        /// </summary>
        EightSlabs = 43,
    }
}
