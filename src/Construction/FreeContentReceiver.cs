/*
 * Turns any Content that touches this trigger into a delivery. The sibling UnloadingContentZone is
 * told the content's type, which notifies its listeners. Only after that is one unit taken from
 * the content.
 */
using UnityEngine;

namespace Construction
{
    [RequireComponent(typeof(UnloadingContentZone))]
    public class FreeContentReceiver : MonoBehaviour
    {
        private UnloadingContentZone zone;

        private void Awake()
        {
            zone = GetComponent<UnloadingContentZone>();
        }

        private void OnDisable()
        {
        }

        private void OnTriggerEnter(Collider collider)
        {
            var content = collider.gameObject.GetComponent<Content>();

            if(content != null &&
                zone != null)
            {
                zone.ReceiveContent(content.Type);
                content.Consume();
            }
        }
    }
}
