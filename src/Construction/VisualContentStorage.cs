/*
 * Holds the visual loads a carrier can show and keeps one of them current. Init picks the first
 * entry of the requested type and sets it to the given number of parts. AddContent and
 * RemoveContent then add or take one unit from it. Clear empties and hides every entry and drops
 * the current one. When Init finds no match, the current content stays as it was.
 */
using System;
using UnityEngine;

namespace Construction
{
    public class VisualContentStorage : MonoBehaviour
    {
        [SerializeField]
        private Content[] contentVisuals;

        private Content currentContent;
        public Content CurrentContent
        {
            get
            {
                return currentContent;
            }
        }

        public void Init(ContentType type, int count = 0)
        {
            var content = Array.Find(contentVisuals, (visualContent) => { return visualContent.Type == type; });

            if(content != null)
            {
                currentContent = content;
                currentContent.Init(count);
            }
        }

        public void Clear()
        {
            currentContent = null;

            foreach (var item in contentVisuals)
            {
                item.Clear();
            }
        }

        public void AddContent()
        {
            if(currentContent != null)
            {
                currentContent.Receive();
            }
        }

        public void RemoveContent()
        {
            if (currentContent != null)
            {
                currentContent.Consume();
            }
        }
    }
}
