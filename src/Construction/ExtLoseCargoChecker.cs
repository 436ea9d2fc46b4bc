/*
 * A task extension that watches for lost cargo during a task. StartTask finds the
 * ContentLoseChecker under the current car and subscribes this object, OnContentLose fails the
 * current mission, and FinishTask unsubscribes.
 */
using UnityEngine;

namespace Construction
{
    public class ExtLoseCargoChecker : MonoBehaviour, ITaskExtension, IContentLose
    {
        /// <summary>
        /// Kept so that FinishTask removes the listener from the same checker it was added to.
        /// </summary>
        private ContentLoseChecker checker;

        public void FinishTask()
        {
            if(checker != null)
            {
                checker.RemoveListener(this);
            }
        }

        public void StartTask()
        {
            Car car = Singleton<CarController>.Instance.CurrentCar;
            if (car != null)
            {
                checker = car.gameObject.GetComponentInChildren<ContentLoseChecker>();
                if(checker != null)
                {
                    checker.AddListener(this);
                }
            }
        }

        public void OnContentLose()
        {
            Singleton<MissionController>.Instance.FailMission();
        }
    }
}
