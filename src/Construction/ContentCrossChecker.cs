/*
 * Calls a callback when a collider carrying a Content component enters this trigger, reporting
 * each object once until it leaves. Only the last object that entered is remembered. A different
 * object therefore fires the callback again even while the first is still inside, and the first
 * can fire again after the second arrives.
 */
using UnityEngine;

namespace Construction
{
    public class ContentCrossChecker : MonoBehaviour
    {
        private System.Action onContentCollision;
        private GameObject collisionGO;

        public void SetCollisionListener(System.Action onContentCollision)
        {
            this.onContentCollision = onContentCollision;
        }

        public void ClearListener()
        {
            onContentCollision = null;
        }

        private void OnTriggerEnter(Collider collider)
        {
            var colliderGO = collider.gameObject;

            if(colliderGO.GetComponent<Content>() != null &&
               colliderGO != collisionGO)
            {
                collisionGO = colliderGO;

                if(onContentCollision != null)
                {
                    onContentCollision();
                }
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if(collider.gameObject == collisionGO)
            {
                collisionGO = null;
            }
        }
    }
}
