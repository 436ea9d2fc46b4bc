/*
 * Marks the deepest drilling point. When a Drill enters this trigger, it calls the callback set by
 * SetDrillEnterCallback and shows the optional hole object. Only one entry is held at a time, so a
 * Drill has to leave before another entry counts. An entry that arrives while no callback is set
 * is neither reported nor recorded.
 */
namespace Construction
{
    using UnityEngine;

    public class DrillMaxLevel : MonoBehaviour
    {
        private System.Action onDrillEnter;
        private GameObject enterObject;

        [SerializeField]
        private GameObject hole = null;

        public void SetDrillEnterCallback(System.Action onDrillEnter)
        {
            this.onDrillEnter = onDrillEnter;
        }

        private void OnTriggerEnter(Collider collider)
        {
            if(collider.gameObject.GetComponent<Drill>() != null &&
                onDrillEnter != null &&
                enterObject == null)
            {
                Debug.Log("Drilled!");
                onDrillEnter();
                enterObject = collider.gameObject;

                if (hole)
                {
                    hole.SetActive(true);
                }
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            // Any Drill leaving clears the entry, not only the one that was recorded.
            if (enterObject != null && collider.gameObject.GetComponent<Drill>() != null)
            {
                enterObject = null;
            }
        }
    }
}
