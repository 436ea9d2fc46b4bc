/*
 * A task extension that exposes task start and finish as UnityEvents set up in the inspector,
 * invoking startEvents in StartTask and finishEvents in FinishTask.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Construction
{
    public class ExtTaskEvents : MonoBehaviour, ITaskExtension
    {
        [SerializeField]
        private UnityEvent startEvents;


        [SerializeField]
        private UnityEvent finishEvents;

        public void FinishTask()
        {
            finishEvents.Invoke();
        }

        public void StartTask()
        {
            startEvents.Invoke();
        }
    }
}
