/*
 * Times the welding of one section. While a Welding object is inside the trigger, a coroutine
 * counts needTimeToWeld down one second at a time, with effects and sound switched on through
 * WaldingMachineControl. Leaving stops the count and the effects. Time already spent is kept,
 * because the serialized field itself is decremented. At zero the zone deactivates itself, turns
 * the effects off and calls OnWeldingZone on each listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class WeldingZone : MonoBehaviour
    {
        private IEnumerator weldingRails;
        [SerializeField] private float needTimeToWeld;

        private List<IWeldingZone> listeners = new List<IWeldingZone>();

        public void SetWeldingAction(IWeldingZone listener)
        {
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void ClearWeldingAction(IWeldingZone listener)
        {
            listeners.Remove(listener);
        }

        private void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.GetComponent<Welding>() != null )
            {
                WaldingMachineControl.instance.WeldingEffect(true);
                WaldingMachineControl.instance.WeldingSound(true);
                // A fresh coroutine is created on each entry and stored, so the exit handler can
                // stop that same instance.
                weldingRails = cr_weldingRails();
                StartCoroutine(weldingRails);
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if (collider.gameObject.GetComponent<Welding>() != null)
            {
                WaldingMachineControl.instance.WeldingEffect(false);
                WaldingMachineControl.instance.WeldingSound(false);
                StopCoroutine(weldingRails);
            }
        }

        IEnumerator cr_weldingRails()
        {
            while (needTimeToWeld > 0)
            {
                // For example, needTimeToWeld 3 ends after three full seconds inside. A partial
                // second before leaving is not counted.
                yield return new WaitForSeconds(1);
                needTimeToWeld--;

                if (needTimeToWeld <= 0)
                {
                    gameObject.SetActive(false);
                    WaldingMachineControl.instance.WeldingEffect(false);
                    WaldingMachineControl.instance.WeldingSound(false);
                    foreach (IWeldingZone listener in listeners)
                    {
                        listener.OnWeldingZone();
                    }
                }
            }
        }
    }
}
