/*
 * Relays drilling events to every registered IDrillListener. A Drill entering this trigger calls
 * OnEnterDrillZone on each listener. A Drill reaching the child DrillMaxLevel calls OnDrilled on
 * each listener.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class DrillZone : MonoBehaviour
    {
        private DrillMaxLevel drillMax;

        private List<IDrillListener> listeners = new List<IDrillListener>();

        void Start()
        {
            // The child's callback is hooked up in Start. Without a DrillMaxLevel below this
            // object, OnDrilled is never raised.
            drillMax = GetComponentInChildren<DrillMaxLevel>();

            if (drillMax != null)
            {
                drillMax.SetDrillEnterCallback(OnDrillMaxLevelEnter);
            }
        }

        public void AddReceiveListener(IDrillListener listener)
        {
            // Duplicates are ignored, so each listener hears each event once.
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void RemoveReceiveListener(IDrillListener listener)
        {
            listeners.Remove(listener);
        }

        public void ClearListeners()
        {
            listeners.Clear();
        }

        private void OnDrillMaxLevelEnter()
        {
            foreach (IDrillListener listener in listeners)
            {
                listener.OnDrilled();
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.GetComponent<Drill>() != null)
            {
                Debug.Log("Enter to drill zone");
                foreach (IDrillListener listener in listeners)
                {
                    listener.OnEnterDrillZone();
                }
            }
        }
    }
}
