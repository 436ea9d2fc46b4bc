/*
 * Vehicle kinds with explicit numeric values, so each member's stored integer stays the same even
 * if the members are reordered.
 */
using UnityEngine;

namespace Construction
{
    public enum CarType
    {
        /// <summary>
        /// None is zero, so a default or unset CarType reads as None.
        /// </summary>
        None = 0,
        Bulldozer = 1,
        Excavator = 2,
        Truck = 3,
        CraneTower = 4,
        ConcreteMixer = 5,
        PileDriver = 6,
        ConcretePump = 7,
        Trailer = 8,
        CraneAuto = 9,
        Kamaz = 10,
        AsphaltPower = 11,
        Roller = 12,
        LoaderL550 = 13,
        SLJ900 = 14,
        CraneAutoWithSphere = 15,
        DrillCar = 16,
        ChargeCar = 17,
        Belaz = 18,
        BulldozerKomatsu = 19,
        BoringMachine = 20,
        WM500U_WTW = 21,
        APT_1500RC = 22,
        BallastRegulatingPBR500 = 23,
        Tomahawk = 24,
        Tank = 25
    }
}
