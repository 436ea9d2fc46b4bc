/*
 * A serializable entry that links a visual content storage to a content type and a count.
 */
using UnityEngine;

namespace Construction
{
    [System.Serializable]
    public struct ContentStorages
    {
        public VisualContentStorage contentStorage;
        public ContentType Type;
        public int Count;
    } 
}
