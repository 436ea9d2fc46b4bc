/*
 * One story step: when its configured event is raised and the optional precondition on the same
 * object passes, it fills the StoryUI screen with the NPC and the localized message and shows it.
 * Closing the dialog runs every IStoryAction on the object, then the controller's callback, which
 * advances the story.
 */
using System;
using GM.Localization;
using UnityEngine;

namespace Construction {
    public class StoryStep : MonoBehaviour {
        [SerializeField] private StoryEvent storyEvent;
        [SerializeField] private StoryNpc storyNpc;
        [SerializeField] private string npcMessage;
        [SerializeField] private string[] blockedTags;

        private IPrevCondition prevCondition;
        private IStoryAction[] storyActions;

        private void Awake() {
            // Only one IPrevCondition is used, and none means the step has no precondition.
            prevCondition = GetComponent<IPrevCondition>();
            storyActions = GetComponents<IStoryAction>();
        }

        public void CheckForEvent(StoryEvent raisedEvent, Action onFinishAction) {
            // Other events are ignored and the callback is not run, so this step stays current.
            if (raisedEvent == storyEvent) {
                if (prevCondition == null || prevCondition.CheckCondition()) {
                    var screen = Singleton<GUIController>.Instance.FindScreenWithCast<StoryUI>();
                    var message = MonoSingleton<LocalizationService>.Instance.GetTextByKey(npcMessage);
                    screen.Init(storyNpc, message, () => { OnFinishDialog(onFinishAction); });
                    Singleton<GUIController>.Instance.showScreen(screen);
                }
            }
        }

        public void OnFinishDialog(Action onFinishAction) {
            // Actions run before the callback, so their rewards are in the profile before the step
            // index is saved.
            foreach (var action in storyActions) {
                if (action != null) {
                    action.Action();
                }
            }

            if (onFinishAction != null) {
                onFinishAction();
            }
        }
    }
}
