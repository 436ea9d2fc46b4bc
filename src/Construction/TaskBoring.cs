/*
 * A task that advances one step for each drilled tunnel part. OnStart registers it as the
 * DirtTunnel's listener and OnFinish clears it. Each drilled part calls NextStep at once, except
 * on the last step, where NextStep is delayed by two seconds through Invoke.
 */
using UnityEngine;

namespace Construction
{
    public class TaskBoring : Task, ITunnelListener
    {
        [SerializeField]
        private DirtTunnel tunnel;

        protected override void OnStart()
        {
            if (tunnel != null)
            {
                tunnel.SetTunelListener(this);
            }
        }

        protected override void OnFinish()
        {
            if (tunnel != null)
            {
                tunnel.ClearListener();
            }
        }

        public void OnPartDrilled()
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
