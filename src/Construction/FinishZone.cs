/*
 * Reports a MovingObject entering or leaving this trigger through two callbacks that are set
 * separately. Entry fires only for an enabled MovingObject, and only while no earlier one is
 * recorded as inside. Exit fires for any non-trigger collider on a MovingObject, whether or not it
 * is the recorded one.
 */
using UnityEngine;

namespace Construction
{
    public class FinishZone : MonoBehaviour
    {
        private System.Action onReach;
        private System.Action onOut;

        private GameObject reachedObject;

        public void SetReachAction(System.Action onReach)
        {
            this.onReach = onReach;
        }

        public void SetOutAction(System.Action onOut)
        {
            this.onOut = onOut;
        }

        public void ClearActions()
        {
            onReach = null;
            onOut = null;
        }

        private void OnTriggerEnter(Collider collider)
        {
            var coliderGO = collider.gameObject;
            var movingObject = coliderGO.GetComponent<MovingObject>();

            if (movingObject != null && onReach != null && reachedObject == null)
            {
                // A disabled MovingObject is neither recorded nor reported, so it can still count
                // if it re-enters once enabled.
                if (movingObject.enabled)
                {
                    reachedObject = coliderGO;
                    onReach();
                }
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if (collider.gameObject == reachedObject)
            {
                reachedObject = null;
            }

            // Trigger colliders are excluded, so a MovingObject's own trigger volumes leaving do
            // not count as an exit.
            if (!collider.isTrigger && collider.gameObject.GetComponent<MovingObject>() != null)
            {
                if(onOut != null)
                {
                    onOut();
                }
            }
        }
    }
}
