/*
 * Fills a target Content when matching content is unloaded into its zone. It registers with an
 * UnloadingContentZone, searching its children if none is assigned. On each receipt of the same
 * type it adds one unit to hillContent. When hideZoneAfterFill is set, it hides the zone once the
 * content reads as filled; other types are ignored.
 */
using UnityEngine;

namespace Construction
{
    public class ContentCreator : MonoBehaviour, IContentReceiveListener
    {
        public Content hillContent;
        [SerializeField]
        private UnloadingContentZone zone = null;
        [SerializeField]
        private bool hideZoneAfterFill = false;

        private void Awake()
        {
            if(zone == null)
            {
                zone = GetComponentInChildren<UnloadingContentZone>();
            }

            if(zone != null)
            {
                zone.AddReceiveListener(this);
            }
        }

        public void OnContentReceive(ContentType contentType)
        {
            if(hillContent != null && 
                hillContent.Type == contentType)
            {
                hillContent.Receive();

                if(hideZoneAfterFill &&
                    hillContent.IsFilled &&
                    zone != null)
                {
                    zone.gameObject.SetActive(false);
                }
            }
        }

    }
}
