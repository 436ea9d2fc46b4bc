/*
 * A task that takes one step each time its CheckDeformZone reports deformation. It subscribes on
 * start and unsubscribes on finish. The last step is delayed two seconds through Invoke, while
 * earlier steps run at once.
 */
using UnityEngine;

namespace Construction
{
    public class TaskDeform : Task, IDeformListener
    {
        [SerializeField]
        private CheckDeformZone deformZone = null;

        protected override void OnStart()
        {
            if (deformZone != null)
            {
                deformZone.AddDeformListener(this);
            }
        }

        protected override void OnFinish()
        {
            if (deformZone != null)
            {
                deformZone.RemoveDeformListener(this);
            }
        }

        public void OnDeformed()
        {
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
