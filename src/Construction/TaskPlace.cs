/*
 * A task that takes a step when its PlaceZone reports every piece placed. It listens only between
 * start and finish, and the final step runs one second later through Invoke.
 */
using UnityEngine;

namespace Construction
{
    public class TaskPlace : Task, IPlaceListener
    {
        [SerializeField]
        private PlaceZone placeZone;

        protected override void OnStart()
        {
            if (placeZone != null)
            {
                placeZone.AddPlaceListener(this);
            }
        }

        protected override void OnFinish()
        {
            if (placeZone != null)
            {
                placeZone.RemovePlaceListener(this);
            }
        }

        public void OnPlaceFinished()
        {
            if (IsLastStep())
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
