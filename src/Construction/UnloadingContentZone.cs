/*
 * Broadcasts content deliveries. ReceiveContent records the delivered type as the zone's current
 * ContentType, then calls OnContentReceive on each registered listener in the order they
 * registered. Registration ignores duplicates, so each listener hears each delivery once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace Construction
{
    public class UnloadingContentZone : MonoBehaviour
    {
        private ContentType contentType;
        public ContentType ContentType
        {
            get
            {
                return contentType;
            }
        }

        private List<IContentReceiveListener> receiverListeners = new List<IContentReceiveListener>();

        public void ReceiveContent(ContentType contentType)
        {
            // The type is stored before notifying, so any listener that reads ContentType sees the
            // new value.
            this.contentType = contentType;

            foreach (var listener in receiverListeners)
            {
                listener.OnContentReceive(contentType);
            }
        }

        public void AddReceiveListener(IContentReceiveListener listener)
        {
            if (!receiverListeners.Contains(listener))
                receiverListeners.Add(listener);
        }

        public void RemoveReceiveListener(IContentReceiveListener listener)
        {
            receiverListeners.Remove(listener);
        }

        public void ClearListeners()
        {
            receiverListeners.Clear();
        }
    }
}
