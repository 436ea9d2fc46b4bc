using System;
using UnityEngine;

namespace Construction
{
    /// <summary>
    /// Destroyed when a Destroyer reaches its trigger; calls onDestroy once when that happens.
    /// </summary>
    public class gDestroyObj : MonoBehaviour
    {
        public Action onDestroy;

        private bool destroyed;

        private void OnTriggerEnter(Collider collider)
        {
            if (!destroyed && collider.GetComponent<Destroyer>() != null)
            {
                destroyed = true;
                Destroy(gameObject);
                if (onDestroy != null)
                {
                    onDestroy();
                }
            }
        }
    }
}
