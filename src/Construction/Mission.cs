/*
 * Runs its child Task components one after another and reports a single success or failure.
 * StartMission stores the callback, spawns the configured car and driving mode unless the car type
 * is None, calls StartMission on every IMissionPreparing child and starts task 0. Each task's
 * result comes back to OnFinishTask, which either fails the mission at once or moves to the next
 * task, reporting success after the last. ReleaseMission runs the preparers' FinishMission and
 * clears the car; InterruptMission interrupts the running task first. Contract calls Init before
 * starting, to fill in default name and description keys.
 */
using UnityEngine;

namespace Construction
{
    public class Mission : MonoBehaviour
    {
        [SerializeField]
        private string missionName;

        [SerializeField]
        private string[] missionDescription;

        [SerializeField]
        private CarType carType;

        [SerializeField]
        private Transform carSpawnPoint;

        [SerializeField]
        private DrivingMode initDriveMode;

        [SerializeField]
        private bool blockDriveMode;

        private Task[] tasks;

        private int currentTaskIndex = -1;

        private System.Action<bool> onFinishMission;

        private IMissionPreparing[] missionPreparing;

        /// <summary>
        /// Set by Init; it stays -1 until then.
        /// </summary>
        private int missionNumber = -1;

        public Task CurrentTask
        {
            get
            {
                if (currentTaskIndex >= 0 && currentTaskIndex < tasks.Length)
                {
                    return tasks[currentTaskIndex];
                }

                return null;
            }
        }

        public string MissionName { get { return missionName; } }

        public string[] MissionDiscription { get { return missionDescription; } }

        public int MissionNumber { get { return missionNumber; } }

        public CarType CarType { get { return carType; } }

        private void Awake()
        {
            tasks = GetComponentsInChildren<Task>();
            missionPreparing = GetComponentsInChildren<IMissionPreparing>();
        }

        public void StartMission(System.Action<bool> onFinishMission)
        {
            Debug.Log("Mission " + this.gameObject.name + " started!");
            this.onFinishMission = onFinishMission;
            // CarType.None keeps whatever car exists and leaves the driving mode unchanged.
            if (carType != CarType.None)
            {
                Singleton<CarController>.Instance.SpawnCar(carType, carSpawnPoint);
                Singleton<CarController>.Instance.SetDrivingMode(initDriveMode, blockDriveMode);
            }

            foreach(IMissionPreparing missionPrep in missionPreparing)
            {
                missionPrep.StartMission();
            }

            // With no tasks, no task is started and this method itself reports no result.
            if(tasks.Length > 0)
            {
                currentTaskIndex = 0;
                CurrentTask.StartTask(OnFinishTask);
            }
        }

        /// <summary>
        /// Only reports the result; releasing the car and the preparers is left to ReleaseMission
        /// and InterruptMission.
        /// </summary>
        public void FinishMission(bool success)
        {
            Debug.Log("Mission " + this.gameObject.name + " finished as " + success);
            if (onFinishMission != null)
            {
                onFinishMission(success);
            }
        }

        public void ReleaseMission()
        {
            foreach(IMissionPreparing missionPrep in missionPreparing)
            {
                missionPrep.FinishMission();
            }

            Singleton<CarController>.Instance.ClearCar();
            // Resetting the index makes CurrentTask return null until the next start.
            currentTaskIndex = -1;
        }

        public void InterruptMission()
        {
            if (CurrentTask != null)
            {
                CurrentTask.InterruptTask();
            }

            Debug.Log("Mission " + this.gameObject.name + " is interrupted!");
            ReleaseMission();
        }

        /// <summary>
        /// Fills in default keys only when none are set; for example, missionNumber 2 in contract 4
        /// gives "mission2.name" and "contract4.missionDesc3". The name uses the zero-based number
        /// and the description uses the one-based number.
        /// </summary>
        public void Init(int missionNumber, int contractId)
        {
            this.missionNumber = missionNumber;
            if (string.IsNullOrEmpty(missionName))
            {
                missionName = "mission"+ missionNumber + ".name";
            }

            if(missionDescription.Length == 0)
            {
                missionDescription = new string[] {"contract" + contractId + ".missionDesc" + (this.missionNumber + 1)};
            }
        }

        /// <summary>
        /// A failure ends the mission right away. With three tasks, successes move the index from 0
        /// to 1 to 2 to 3, and at 3 the mission reports success.
        /// </summary>
        private void OnFinishTask(bool isSuccess)
        {
            if (!isSuccess)
            {
                FinishMission(false);
            }
            else
            {
                ++currentTaskIndex;
                if (currentTaskIndex >= tasks.Length)
                {
                    FinishMission(true);
                }
                else
                {
                    CurrentTask.StartTask(OnFinishTask);
                }
            }
        }
    }
}
