/*
 * Calls the reach action when a Car enters this trigger, once per visit. The entering object is
 * recorded and must leave before any Car can trigger the action again. An entry while no action is
 * set is neither reported nor recorded.
 */
using UnityEngine;
using System;

namespace Construction
{
    public class ReachZone : MonoBehaviour
    {
        private System.Action onReach;
        private GameObject reachedObject;

        public void SetReachAction(System.Action onReach)
        {
            this.onReach = onReach;
        }

        public void ClearReachAction()
        {
            onReach = null;
        }

        void OnTriggerEnter(Collider collider)
        {
            Debug.Log("Enter to Collider");
            var coliderGO = collider.gameObject;

            if (coliderGO.GetComponent<Car>() != null && onReach != null && reachedObject == null)
            {
                Debug.Log("Enter to if");
                reachedObject = coliderGO;
                onReach();
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if (collider.gameObject == reachedObject)
            {
                reachedObject = null;
            }
        }
    }
}
