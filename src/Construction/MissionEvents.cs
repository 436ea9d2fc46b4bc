/*
 * A mission preparer that lets the inspector hook mission start and finish: Mission.StartMission
 * invokes startEvents and Mission.ReleaseMission invokes finishEvents.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Construction
{
    public class MissionEvents : MonoBehaviour, IMissionPreparing
    {
        [SerializeField]
        private UnityEvent startEvents;


        [SerializeField]
        private UnityEvent finishEvents;

        public void FinishMission()
        {
            finishEvents.Invoke();
        }

        public void StartMission()
        {
            startEvents.Invoke();
        }
    }
}
