/*
 * A task that takes a step through its FinishZone, chosen by moveType. For In, the step comes when
 * a moving object enters the zone; for Out, when one leaves it. Only the matching FinishZone
 * action is set, and both actions are cleared on finish. The final step waits one second.
 */
using UnityEngine;

namespace Construction
{
    public class TaskMove : Task
    {
        [SerializeField]
        private FinishZone finishZone;
        [SerializeField]
        private TaskMoveType moveType;

        protected override void OnStart()
        {
            if (finishZone != null && moveType == TaskMoveType.In)
            {
                finishZone.SetReachAction(OnFinishZone);
            }

            if (finishZone != null && moveType == TaskMoveType.Out)
            {
                finishZone.SetOutAction(OnFinishZone);
            }
        }

        protected override void OnFinish()
        {
            finishZone.ClearActions();
        }

        public void OnFinishZone()
        {
            if(IsLastStep())
            {
                Invoke("NextStep", 1);
            }
            else
            {
                NextStep();
            }
        }
    }
}
