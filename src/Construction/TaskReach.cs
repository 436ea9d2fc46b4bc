/*
 * A task that waits for the current car to reach a ReachZone. On start it sets the zone's action
 * and starts navigation tracking from the car to the zone. On finish it ends tracking and clears
 * the action. Each reach calls NextStep one second later.
 */
using UnityEngine;

namespace Construction
{
    public class TaskReach : Task
    {
        [SerializeField]
        private ReachZone reachZone;

        protected override void OnStart()
        {
            if (reachZone != null)
            {
                reachZone.SetReachAction(OnReachZone);
                var currentCar = Singleton<CarController>.Instance.CurrentCar;
                Singleton<NavigationController>.Instance.StartTrackingFree(currentCar.transform, reachZone.transform);
            }
        }

        protected override void OnFinish()
        {
            Singleton<NavigationController>.Instance.EndTracking();
            reachZone.ClearReachAction();
        }

        public void OnReachZone()
        {
            Invoke("NextStep", 1);
        }
    }
}
