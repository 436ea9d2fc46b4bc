/*
 * Tracks a concrete fill level from 0 to 1 that rises while filling is on. It moves a surface
 * object from its start position toward a max marker and reports progress to registered
 * IConcreteFilling listeners. StartFilling and EndFilling are called from outside. Once the level
 * reaches 1, the listeners get OnConcreteFilled and the zone hides itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class ConcreteFillZone : MonoBehaviour
    {
        [SerializeField] private float level;
        [SerializeField] private GameObject concreteSurface;
        [SerializeField] private Transform concreteSurfaceMaxPos;
        private bool isFilling = false;
        private Vector3 startSurfacePos;

        private List<IConcreteFilling> listeners = new List<IConcreteFilling>();

        /// <summary>
        /// Level gained per second of filling: the default 0.1 fills an empty zone in 10 seconds.
        /// </summary>
        public float fillSpeedOneBySec = 0.1f;

        public void StartFilling()
        {
            isFilling = true;
        }

        public void EndFilling()
        {
            isFilling = false;

            // A full zone deactivates its whole game object, which also stops Update.
            if (level >= 1)
                gameObject.SetActive(false);
        }

        public void AddListener(IConcreteFilling listener)
        {
            if (listeners.Contains(listener) == false)
            {
                listeners.Add(listener);
            }
        }

        public void RemoveListener(IConcreteFilling listener)
        {
            listeners.Remove(listener);
        }

        private void Start()
        {
            startSurfacePos = concreteSurface.transform.position;
            UpdateLevel();
        }

        private void Update()
        {
            if (isFilling)
            {
                level += Time.deltaTime * fillSpeedOneBySec;
                if (level >= 1)
                {
                    foreach (var listener in listeners)
                    {
                        print("END OF FILLING");
                        listener.OnConcreteFilled();
                    }
                    EndFilling();
                }

                // Clamps after the check, so an overshoot such as 0.98 + 0.05 becomes 1 and the
                // surface stops exactly at the max point.
                level = Mathf.Min(level, 1);

                UpdateLevel();
            }
        }

        private void UpdateLevel()
        {
            foreach (var listener in listeners)
            {
                listener.OnConcreteFilling(level);
            }

            if (level > 0 && !concreteSurface.activeSelf)
            {
                concreteSurface.SetActive(true);  
            }

            var pos = Vector3.Lerp(startSurfacePos, concreteSurfaceMaxPos.position, level);
            concreteSurface.transform.position = pos;
        }
    }

}
