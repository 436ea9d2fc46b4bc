/*
 * Starts filling a ConcreteFillZone when this object's trigger enters it and shows the steam
 * particles, then ends filling and hides the steam when the trigger leaves it. Each event acts on
 * the zone it touches, so overlapping zones are each started and stopped on their own.
 */
using UnityEngine;

namespace Construction
{
    public class ChargeCrane : MonoBehaviour
    {
        public GameObject steamParticles;
        private ConcreteFillZone nearZone;
        private ConcreteFillZone foundZone;

        private void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.GetComponent<ConcreteFillZone>())
            {
                foundZone = collider.gameObject.GetComponent<ConcreteFillZone>();
                Debug.Log("Found concrete zone!");
                foundZone.StartFilling();
                steamParticles.SetActive(true);
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if (collider.gameObject.GetComponent<ConcreteFillZone>())
            {
                foundZone = collider.gameObject.GetComponent<ConcreteFillZone>();
                foundZone.EndFilling();
                steamParticles.SetActive(false);
                Debug.Log("Lost concrete zone!");
            }
        }
    }
}
