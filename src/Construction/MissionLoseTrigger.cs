/*
 * Fails the current mission through the MissionController singleton as soon as a collider tagged
 * with playerTag enters this trigger.
 */
using UnityEngine;

namespace Construction
{
    public class MissionLoseTrigger : MonoBehaviour
    {
        [SerializeField]
        private string playerTag;

        private void OnTriggerEnter(Collider collider)
        {
            if (collider.CompareTag(playerTag))
            {
                Singleton<MissionController>.Instance.FailMission();
            }
        }
    }
}
