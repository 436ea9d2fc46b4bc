/*
 * Watches a zone and reports once when none of the listed deformable items' colliders still
 * overlaps it. Until that happens, each Update tests every item's collider bounds against the
 * zone's bounds. When no overlap remains, it latches the deformed flag and notifies every
 * registered IDeformListener.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class CheckDeformZone : MonoBehaviour
    {
        [SerializeField]
        private Deformable[] deformItems = null;

        private bool deformed = false;

        private Collider zoneCollider;

        private List<IDeformListener> listeners = new List<IDeformListener>();

        void Start()
        {
            deformed = false;
            zoneCollider = GetComponent<Collider>();
        }

        void OnDeformed()
        {
            foreach (IDeformListener listener in listeners)
            {
                listener.OnDeformed();
            }
            deformed = true;
        }

        public void AddDeformListener(IDeformListener listener)
        {
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void RemoveDeformListener(IDeformListener listener)
        {
            listeners.Remove(listener);
        }

        public void ClearListeners()
        {
            listeners.Clear();
        }

        void Update()
        {
            if (!deformed)
            {
                var noItemIntersects = true;
                foreach (var deformItem in deformItems)
                {
                    // Items without a Collider are skipped and never block completion. An empty
                    // list, or one where no item has a collider, fires on the first Update.
                    var itemCollider = deformItem.gameObject.GetComponent<Collider>();

                    if (itemCollider != null)
                    {
                        if (itemCollider.bounds.Intersects(zoneCollider.bounds))
                        {
                            noItemIntersects = false;
                        }
                    }
                }

                if (noItemIntersects)
                {
                    // The flag latches here, and only Start clears it, so the report happens at
                    // most once after startup.
                    deformed = true;
                    OnDeformed();
                }
            }
        }
    }
}
