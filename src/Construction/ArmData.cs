/*
 * A serializable arm setup that pairs a Transform and an event name with a minimum and maximum
 * angle.
 */
using UnityEngine;

namespace Construction
{
    [System.Serializable]
    public struct ArmData
    {
        public Transform arm;
        public string eventName;
        public float minAngle;
        public float maxAngle;
    }
}
