/*
 * Serializable car entries, each pairing a car type with its world prefab, GUI prefab, display
 * name, sprite and cost, are grouped into one ScriptableObject asset.
 */
using TNRD;
using System;
using UnityEngine;

namespace Construction
{
    [Serializable]
    public class CarConfig
    {
        public CarType carType;
        public GameObject carPrefab;
        public GameObject carGuiPrefab;
        public string name;
        public Sprite sprite;
        public int cost;
    }

    [CreateAssetMenu(fileName = "CarsConfig", menuName = "Construction/Cars")]
    public class CarsConfig : ScriptableObject
    {
        public CarConfig[] cars;
    }
}
