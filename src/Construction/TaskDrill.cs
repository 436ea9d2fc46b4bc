/*
 * A task that takes a step each time its DrillZone reports drilling to full depth. It listens only
 * between start and finish, and merely entering the zone does nothing. The final step runs two
 * seconds later through Invoke.
 */
using UnityEngine;

namespace Construction
{
    public class TaskDrill : Task, IDrillListener
    {
        [SerializeField]
        private DrillZone drillZone;

        protected override void OnStart()
        {
            if (drillZone != null)
            {
                drillZone.AddReceiveListener(this);
            }
        }

        protected override void OnFinish()
        {
            if (drillZone != null)
            {
                drillZone.RemoveReceiveListener(this);
            }
        }

        public void OnEnterDrillZone()
        {
        }

        public void OnDrilled()
        {
            Debug.Log("On drilled!");
            if (IsLastStep())
            {
                Invoke("NextStep", 2f);
            }
            else
            {
                NextStep();
            }
        }
    }
}
