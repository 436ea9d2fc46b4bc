/*
 * Tracks how much of one content type a load holds and shows that amount by activating child
 * parts. With parts, the count is the number of leading allContent entries shown, and Receive and
 * Consume show or hide the entry at the edge of that count. With no parts, the whole object stands
 * for a single unit that is shown or hidden. Terrain content is skipped by Consume and never reads
 * as consumed. Start derives the count from the active parts unless a nonzero count was already
 * set.
 */
using System;
using UnityEngine;

namespace Construction
{
    public class Content : MonoBehaviour
    {
        [SerializeField]
        private ContentType contentType;
        public ContentType Type
        {
            get
            {
                return contentType;
            }
        }

        [SerializeField]
        private PartOfContent[] allContent;

        [SerializeField]
        private bool terrainContent;

        [SerializeField]
        private bool physicsContent;

        private int currentCountParts;

        public bool IsConsumed
        {
            get
            {
                return currentCountParts == 0 && !terrainContent;
            }
        }

        public bool IsFilled
        {
            get
            {
                // A partless load is full at one unit, and terrain content counts as full
                // regardless of the count.
                if(allContent.Length == 0)
                {
                    return currentCountParts == 1 || terrainContent;
                }
                else
                {
                    // Full only when the count equals the number of parts exactly.
                    return currentCountParts == allContent.Length;
                }
            }
        }

        public int Count
        {
            get
            {
                return currentCountParts;
            }
        }

        public bool IsTerrain
        {
            get
            {
                return terrainContent;
            }
        }

        public bool IsPhysics
        {
            get
            {
                return physicsContent;
            }
        }

        [SerializeField]
        private bool canCatch = true;
        public bool CanCatch
        {
            get
            {
                return canCatch;
            }
        }

        /// <summary>
        /// Hides the last active part; an already empty load stays at zero.
        /// </summary>
        public void Consume()
        {
            if (terrainContent)
                return;

            if (allContent.Length == 0)
            {
                gameObject.SetActive(false);
                currentCountParts = 0;
            }
            else
            {
                // Counts down first, then hides the part at the new count, which is the last one
                // shown. For example, with 3 shown, the count becomes 2 and allContent[2] is
                // hidden. At zero the count stays 0 and allContent[0] is hidden again.
                currentCountParts = Mathf.Max(currentCountParts - 1, 0);

                if (currentCountParts < allContent.Length)
                    allContent[currentCountParts].gameObject.SetActive(false);
            }
        }

        public void Receive()
        {
            if (allContent.Length == 0)
            {
                gameObject.SetActive(true);
                currentCountParts = 1;
            }
            else
            {
                if (!gameObject.activeSelf)
                    gameObject.SetActive(true);

                // Shows the part at the current count before incrementing. For example, from 2
                // shown, allContent[2] is activated and the count becomes 3. Once every part is
                // shown, the count keeps rising without showing anything new.
                if (currentCountParts < allContent.Length)
                    allContent[currentCountParts].gameObject.SetActive(true);

                currentCountParts++;
            }
        }

        public void Init(int countPartsActivate)
        {
            gameObject.SetActive(true);

            // The count is clamped to the number of parts, so Init(5) with 3 parts shows all 3 and
            // sets the count to 3. Every part is hidden first so that parts from an earlier state
            // do not stay visible.
            currentCountParts = Mathf.Min(countPartsActivate, allContent.Length);
            foreach (var item in allContent)
            {
                item.gameObject.SetActive(false);
            }

            for (int i = 0; i < currentCountParts; i++)
            {
                allContent[i].gameObject.SetActive(true);
            }
        }

        public void Clear()
        {
            gameObject.SetActive(false);
            foreach (var item in allContent)
            {
                item.gameObject.SetActive(false);
            }

            currentCountParts = 0;
        }

        private void Start()
        {
            // A partless load always starts as one unit.
            if (allContent.Length == 0)
            {
                currentCountParts = 1;
            }
            else if (currentCountParts == 0)
            {
                foreach (var item in allContent)
                {
                    if (item.gameObject.activeSelf)
                        currentCountParts++;
                }
            }
        }
    }
}
