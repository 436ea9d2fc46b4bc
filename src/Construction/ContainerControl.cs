/*
 * Makes a tipping container. Content delivered into its own UnloadingContentZone is stacked into
 * its VisualContentStorage. While it holds content inside another unloading zone's trigger,
 * tilting it past 60 degrees hands that content over and plays the particles. By default the whole
 * load is poured at once; after SetEmptyAllContentState(false), one unit is given per zone entry.
 */
using UnityEngine;

namespace Construction
{
    public class ContainerControl : MonoBehaviour, IContentReceiveListener
    {
        private const float ANGLE_FOR_GIVE = 60;

        [SerializeField] public UnloadingContentZone unloadingZone;
        [SerializeField] public bool hideZoneByFilled;
        [SerializeField] public ParticleSystem[] particles;

        private UnloadingContentZone nearZoneForUnloading;
        private UnloadingContentZone selfZone;
        private VisualContentStorage contentStorage;

        private bool emptyAllContent = true;

        private void Awake()
        {
            // Uses the inspector zone when one is set, else an UnloadingContentZone on this
            // object. Registering as its listener routes received content into OnContentReceive.
            if (unloadingZone == null)
            {
                selfZone = GetComponent<UnloadingContentZone>();
            }
            else
            {
                selfZone = unloadingZone;
            }

            if (selfZone != null)
            {
                selfZone.AddReceiveListener(this);
            }

            contentStorage = GetComponent<VisualContentStorage>();
        }

        private void OnDestroy()
        {
            if (selfZone != null)
            {
                selfZone.RemoveReceiveListener(this);
            }
        }

        public void SetEmptyAllContentState(bool emptyAll)
        {
            emptyAllContent = emptyAll;
        }

        public void OnContentReceive(ContentType contentType)
        {
            // An empty storage takes the type of the first content it receives. Later units go
            // through AddContent alone.
            if (contentStorage.CurrentContent == null)
            {
                contentStorage.Init(contentType);
            }

            contentStorage.AddContent();
        }

        private void Update()
        {
            if (nearZoneForUnloading != null && contentStorage.CurrentContent != null && contentStorage.CurrentContent.Count > 0)
            {
                // Cross(right, world up) is a horizontal direction at right angles to the right
                // axis, and the angle from it to up, less 90, measures tilt. Upright gives 90 - 90
                // = 0, and up tipped 70 degrees away from that direction gives 160 - 90 = 70,
                // which is past the limit.
                var resultLocalDirect = Vector3.Cross(transform.right, new Vector3(0, 1, 0));
                var angle = Vector3.Angle(resultLocalDirect, transform.up) - 90;

                if (angle > ANGLE_FOR_GIVE)
                {
                    GiveContent();
                }
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            var zoneForUnloading = collider.gameObject.GetComponent<UnloadingContentZone>();
            if (zoneForUnloading != null)
            {
                nearZoneForUnloading = zoneForUnloading;
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            var zoneForUnloading = collider.gameObject.GetComponent<UnloadingContentZone>();
            if (zoneForUnloading != null && nearZoneForUnloading == zoneForUnloading)
            {
                nearZoneForUnloading = null;
            }
        }

        private void GiveContent()
        {
            if (nearZoneForUnloading != null)
            {
                if (emptyAllContent)
                {
                    // Hands over one unit per counted item, so a count of 3 gives the zone three
                    // ReceiveContent calls.
                    for (int i = 0; i < contentStorage.CurrentContent.Count; i++)
                    {
                        nearZoneForUnloading.ReceiveContent(contentStorage.CurrentContent.Type);
                    }
                }
                else
                {
                    nearZoneForUnloading.ReceiveContent(contentStorage.CurrentContent.Type);
                }
            }

            if (contentStorage != null)
            {
                if (emptyAllContent)
                {
                    contentStorage.Clear();
                }
                else
                {
                    contentStorage.RemoveContent();
                    // Forgetting the zone limits partial pouring to one unit until the trigger is
                    // entered again.
                    nearZoneForUnloading = null;
                }
            }

            foreach (var particle in particles)
            {
                particle.Play();
            }
        }
    }
}
