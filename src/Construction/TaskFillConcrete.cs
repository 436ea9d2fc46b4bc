/*
 * A task that takes a step each time its ConcreteFillZone reports a completed fill. It listens
 * only between start and finish and ignores progress values. The final step runs two seconds
 * later, while earlier steps run at once.
 */
using UnityEngine;

namespace Construction
{
    public class TaskFillConcrete : Task, IConcreteFilling
    {
        [SerializeField]
        private ConcreteFillZone concreteZone;

        protected override void OnStart()
        {
            if (concreteZone != null)
            {
                concreteZone.AddListener(this);
            }
        }

        protected override void OnFinish()
        {
            if (concreteZone != null)
            {
                concreteZone.RemoveListener(this);
            }
        }

        public void OnConcreteFilling(float value)
        {
        }

        public void OnConcreteFilled()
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
