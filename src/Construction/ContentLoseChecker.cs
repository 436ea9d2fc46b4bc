/*
 * Notifies every registered IContentLose listener each time a collider carrying Content or
 * PartOfContent leaves this trigger.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class ContentLoseChecker : MonoBehaviour
    {
        private List<IContentLose> loseListeners = new List<IContentLose>();

        public void AddListener(IContentLose listener)
        {
            // Duplicates are not filtered, so a listener added twice is notified twice per loss.
            loseListeners.Add(listener);
        }

        public void RemoveListener(IContentLose listener)
        {
            loseListeners.Remove(listener);
        }

        private void OnTriggerExit(Collider collider)
        {
            if (collider.GetComponent<Content>() != null ||
                collider.GetComponent<PartOfContent>() != null)
            {
                foreach (var listener in loseListeners)
                {
                    listener.OnContentLose();
                }
            }
        }
    }
}
