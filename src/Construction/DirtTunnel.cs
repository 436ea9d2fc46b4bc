/*
 * Forwards drilling progress from its child PartOfTunnel pieces to a single ITunnelListener. Awake
 * gives every part the same callback, and each report reaches OnPartDrilled only while a listener
 * is set.
 */
using UnityEngine;

namespace Construction
{
    public class DirtTunnel : MonoBehaviour
    {
        private PartOfTunnel[] parts;
        private ITunnelListener listener;

        public void SetTunelListener(ITunnelListener listener)
        {
            this.listener = listener;
        }

        public void ClearListener()
        {
            listener = null;
        }

        private void Awake()
        {
            parts = GetComponentsInChildren<PartOfTunnel>();
            foreach (PartOfTunnel part in parts)
            {
                part.SetActivateCallback(OnActivateCallback);
            }
        }

        private void OnActivateCallback()
        {
            // Parts drilled while no listener is registered are not reported anywhere.
            if(listener != null)
            {
                listener.OnPartDrilled();
            }
        }
    }
}
