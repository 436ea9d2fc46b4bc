/*
 * Asset holding a contract id and a list of missions, each naming a car type as a string with a
 * sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    [Serializable]
    public class MissionConfig
    {
        public string carType;
        public Sprite sprite;
    }

    [CreateAssetMenu(fileName = "MissionsConfig", menuName = "Construction/Missions")]
    public class MissionsConfig : ScriptableObject
    {
        public int contractId;
        public List<MissionConfig> missions;
    }
}
