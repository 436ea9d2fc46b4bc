/*
 * Base of mission tasks that finish after a set number of steps. StartTask stores the finish
 * callback and resets the remaining steps to stepsCount. It then shows the count on the ScreenInfo
 * screen and runs every child ITaskExtension's StartTask before the subclass's OnStart. Subclasses
 * call NextStep for each completed step; at zero the task finishes with success, running OnFinish
 * before the extensions' FinishTask and then the callback. InterruptTask tears down the same way
 * but does not call the callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Construction
{
    public class Task : MonoBehaviour
    {
        [SerializeField]
        private int stepsCount;
        [SerializeField]
        private Transform targetPoint;
        public Transform TargetPoint
        {
            get
            {
                return targetPoint;
            }
        }
        [SerializeField]
        private Text currentSteprsText;

        [SerializeField]
        private bool isNeedStepsText = false;

        private System.Action<bool> onFinishTask;
        private ITaskExtension[] taskPreparing;

        private int currentStepsCount;

        private void Awake()
        {
            // Extensions are gathered once in Awake, so extensions added later are never started
            // or finished.
            taskPreparing = GetComponentsInChildren<ITaskExtension>();
        }

        public void StartTask(System.Action<bool> onFinishTask)
        {
            Debug.Log("Task " + gameObject.name + " started!");

            this.onFinishTask = onFinishTask;
            currentStepsCount = stepsCount;

            ActionCounter(currentStepsCount, stepsCount);
            BaseStartTask();
        }

        public void FinishTask(bool isSuccess)
        {
            BaseFinishTask();

            if (onFinishTask != null)
            {
                onFinishTask(isSuccess);
            }
        }

        public void InterruptTask()
        {
            BaseFinishTask();
        }

        public void NextStep()
        {
            Debug.Log("Next step");
            Debug.Log("Stepst count: " + stepsCount);
            // With stepsCount 3, successive calls leave 2, 1, then 0, and the third call finishes
            // the task.
            currentStepsCount--;
            Debug.Log("Current Stepst count: " + currentStepsCount);

            ActionCounter(currentStepsCount, stepsCount);

            if (currentStepsCount <= 0)
            {
                FinishTask(true);
            }
        }

        public bool IsLastStep()
        {
            // True when one or no steps remain; subclasses use this to delay the final NextStep.
            return currentStepsCount <= 1;
        }

        private void BaseStartTask()
        {
            foreach (var handlerPrepare in taskPreparing)
            {
                handlerPrepare.StartTask();
            }

            OnStart();
        }

        private void BaseFinishTask()
        {
            OnFinish();

            foreach (var handlerPrepare in taskPreparing)
            {
                handlerPrepare.FinishTask();
            }
        }

        private void ActionCounter(int currentSteps, int StepsCount)
        {
            var screenInfo = Singleton<GUIController>.Instance.FindScreenWithCast<ScreenInfo>();
            // ScreenInfo receives the total, the remaining count and whether to show the step
            // text.
            screenInfo.UpdateText(StepsCount, currentSteps, isNeedStepsText);
        }

        protected virtual void OnStart() { }

        protected virtual void OnFinish() { }
    }
}
