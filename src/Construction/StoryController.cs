/*
 * Runs a linear story from the child StoryStep components, numbered from 0 in the order
 * GetComponentsInChildren returns them. Raised events go only to the step whose index
 * PlayerProfile holds. When that step's dialog finishes, the index advances and is saved, or the
 * story is marked finished after the last step. A StoryDialogEnd event then follows one frame
 * later, so a next step waiting for it starts at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Construction {
    public class StoryController : Singleton<StoryController> {
        private Dictionary<int, StoryStep> steps = new Dictionary<int, StoryStep>();

        private void Awake() {
            var stepsArray = GetComponentsInChildren<StoryStep>();
            for (var i = 0; i < stepsArray.Length; i++) {
                steps.Add(i, stepsArray[i]);
            }
        }

        public void RaiseEvent(StoryEvent storyEvent) {
            // A finished story or debug mode ignores every event, so no step advances.
            if (Singleton<PlayerProfile>.Instance.IsStoryFinished || Singleton<GameManager>.Instance.IsDebug) {
                return;
            }

            Debug.Log("Raise story event: " + storyEvent);

            var currentStepIndex = Singleton<PlayerProfile>.Instance.CurrentHistoryStepId;
            if (steps.TryGetValue(currentStepIndex, out var step)) {
                step.CheckForEvent(storyEvent, () => {
                    currentStepIndex++;
                    // Example: with three steps and the saved index at 2, finishing gives 3, so
                    // the story is finished.
                    if (currentStepIndex >= steps.Count) {
                        Singleton<PlayerProfile>.Instance.FinishStory();
                    }
                    else {
                        Singleton<PlayerProfile>.Instance.SetHistoryStep(currentStepIndex);
                    }

                    StartCoroutine(RaiseDialogEndEvent());
                });
            }
        }

        IEnumerator RaiseDialogEndEvent() {
            // The follow-up event is raised on the next frame, outside the callback of the step
            // that just ended.
            yield return null;
            Singleton<StoryController>.Instance.RaiseEvent(StoryEvent.StoryDialogEnd);
        }

        /// <summary>
        /// Editor menu helpers that finish a contract and raise an event to try steps by hand.
        /// </summary>
        [ContextMenu("Raise first step")]
        private void FirstStep() {
            Singleton<PlayerProfile>.Instance.FinishContract(1);
            RaiseEvent(StoryEvent.ShowStartScreen);
        }

        [ContextMenu("Raise second step")]
        private void SecondStep() {
            Singleton<PlayerProfile>.Instance.FinishContract(2);
            RaiseEvent(StoryEvent.StoryDialogEnd);
        }
    }
}
