/*
 * One drillable segment of a tunnel. Its visual mesh starts hidden, and when a collider carrying a
 * Drill component enters its trigger, the mesh is shown and the callback set by DirtTunnel is
 * called.
 */
using UnityEngine;

namespace Construction
{
    public class PartOfTunnel : MonoBehaviour
    {
        [SerializeField]
        private GameObject visualMesh;

        private System.Action onActivateCallback;

        public void SetActivateCallback(System.Action callback)
        {
            onActivateCallback = callback;   
        }

        private void Start()
        {
            if (visualMesh != null)
            {
                visualMesh.SetActive(false);
            }
        }

        /// <summary>
        /// The callback runs on every entry by a Drill, not only the first one.
        /// </summary>
        private void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.GetComponent<Drill>() != null)
            {
                visualMesh.SetActive(true);
                if (onActivateCallback != null)
                {
                    onActivateCallback();
                }
            }
        }
    }
}
