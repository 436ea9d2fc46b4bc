/*
 * One piece of a placement job. It records a PlacerMech that enters while placing, and when that
 * same placer leaves, it hides itself and calls the out action. A placer that enters while not
 * placing is never recorded, so its exit does nothing.
 */
using UnityEngine;

namespace Construction
{
    public class PartOfPlaceItem : MonoBehaviour
    {
        private System.Action onPlacerOut;
        private PlacerMech curPlacer;

        public void SetPlacerOutAction(System.Action onPlacerOut)
        {
            this.onPlacerOut = onPlacerOut;
        }

        public void ClearPlacerOutAction()
        {
            onPlacerOut = null;
        }

        void OnTriggerEnter(Collider collider)
        {
            var placer = collider.gameObject.GetComponent<PlacerMech>();

            if (placer != null &&
                curPlacer == null &&
                placer.IsPlacing)
            {
                curPlacer = placer;
            }

            Debug.Log("OnTriggerEnter with object: " + collider.gameObject.name);
        }

        void OnTriggerExit(Collider collider)
        {
            Debug.Log("OnTriggerExit with object: " + collider.gameObject.name);

            var placer = collider.GetComponent<PlacerMech>();

            if (placer != null &&
                placer == curPlacer)
            {
                curPlacer = null;

                // The piece is deactivated before the out action runs, so it is already hidden
                // when PlaceZone counts it.
                gameObject.SetActive(false);
                if (onPlacerOut != null)
                {
                    onPlacerOut();
                }
            }
        }
    }
}
