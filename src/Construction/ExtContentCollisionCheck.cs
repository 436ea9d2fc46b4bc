/*
 * A task extension that subscribes to every configured ContentCrossChecker between StartTask and
 * FinishTask. Any content collision reported in that window fails the current mission through
 * MissionController.
 */
using UnityEngine;

namespace Construction
{
    public class ExtContentCollisionCheck : MonoBehaviour, ITaskExtension
    {
        [SerializeField] private ContentCrossChecker[] checkers;

        public void FinishTask()
        {
            foreach (ContentCrossChecker checker in checkers)
            {
                // Clearing here stops collisions that happen after this task from failing later
                // tasks.
                checker.ClearListener();
            }
        }

        public void StartTask()
        {
            foreach (ContentCrossChecker checker in checkers)
            {
                checker.SetCollisionListener(OnContentCollision);
            }
        }

        private void OnContentCollision()
        {
            Singleton<MissionController>.Instance.FailMission();
        }
    }
}
