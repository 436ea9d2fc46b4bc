/*
 * A task that takes a step for each delivery reported by any of its UnloadingContentZone entries,
 * whatever the content type. It subscribes to each non-null zone on start. On finish it
 * unsubscribes from each one and ends navigation tracking. The final step runs two seconds later.
 */
using UnityEngine;

namespace Construction
{
    public class TaskFillContent : Task, IContentReceiveListener
    {
        [SerializeField]
        private UnloadingContentZone[] zones;

        protected override void OnStart()
        {
            foreach (var zone in zones)
            {
                if (zone != null)
                {
                    zone.AddReceiveListener(this);
                }
            }
        }

        protected override void OnFinish()
        {
            foreach (var zone in zones)
            {
                if (zone != null)
                {
                    zone.RemoveReceiveListener(this);
                    Singleton<NavigationController>.Instance.EndTracking();
                }
            }
        }

        public void OnContentReceive(ContentType contentType)
        {
            Debug.Log("task fill OnContentReceive");
            if (IsLastStep())
            {
                Debug.Log("Next step after 2 sec");
                Invoke("NextStep", 2f);
            }
            else
            {
                NextStep();
            }
        }
    }
}
