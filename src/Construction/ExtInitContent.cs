/*
 * For each configured entry, StartTask fills the referenced content storage with that entry's type
 * and count, and FinishTask clears every one of those storages again.
 */
using UnityEngine;

namespace Construction
{
    public class ExtInitContent : MonoBehaviour, ITaskExtension
    {
        [SerializeField]
        private ContentStorages[] contentStorages;

        public void FinishTask()
        {
            foreach(ContentStorages storage in contentStorages)
            {
                storage.contentStorage.Clear();
            }
        }

        public void StartTask()
        {
            foreach (ContentStorages storage in contentStorages)
            {
                storage.contentStorage.Init(storage.Type, storage.Count);
            }
        }
    }
}
