/*
 * Runs a contract as an ordered chain of child Mission components and turns each mission's result
 * into the next screen. Awake collects the missions and Start numbers them, hides them and hides
 * the named scene objects. StartMission picks an index, hides every mission and shows the mission
 * text screen; only when that text is finished does it activate the chosen mission and start it
 * with OnFinishMission as its result callback. A success on the last mission leads through the
 * contract completed screen, or directly, to the onFinishContract callback; a success on an
 * earlier mission shows the victory screen, and a failure shows the auto-complete or lose screen.
 * currentMissionIndex and onFinishContract are shared by all of these calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class Contract : MonoBehaviour
    {
        [SerializeField]
        private int id;

        [SerializeField]
        private int reward;

        private Mission[] missions;

        /// <summary>
        /// -1 means no mission has been chosen yet, so CurrentMission returns null and the
        /// interrupt guards do nothing.
        /// </summary>
        private int currentMissionIndex = -1;

        [SerializeField]
        private string[] disableObjects;

        /// <summary>
        /// Set by StartMission and passed back in by StartNextMission and StartLastMission, so the
        /// caller's callback survives mission changes.
        /// </summary>
        private System.Action onFinishContract;

        private List<GameObject> hiddenObjects = new List<GameObject>();

        public int Id { get { return id; } }

        public int CurrentMissionIndex { get { return currentMissionIndex; } }

        public int Reward { get { return reward; } }

        public Mission CurrentMission
        {
            get
            {
                if (currentMissionIndex >= 0 && currentMissionIndex < missions.Length)
                {
                    return missions[currentMissionIndex];
                }

                return null;
            }
        }

        private void Awake()
        {
            missions = GetComponentsInChildren<Mission>();
        }

        private void Start()
        {
            for (int missionIndex = 0; missionIndex < missions.Length; ++missionIndex)
            {
                // Init gives each mission its position for default keys; for example, index 2 of
                // contract 4 gets the description key "contract4.missionDesc3" if none is set.
                missions[missionIndex].Init(missionIndex, id);
                // Missions stay inactive until the text callback in StartMission activates the
                // chosen one.
                missions[missionIndex].gameObject.SetActive(false);
            }

            // Named scene objects are hidden while the contract exists and shown again in
            // OnDisable. Find only locates active objects, so the hidden ones are kept.
            foreach (string objKey in disableObjects)
            {
                GameObject obj = GameObject.Find(objKey);
                if (obj != null)
                {
                    obj.SetActive(false);
                    hiddenObjects.Add(obj);
                }
            }
        }

        /// <summary>
        /// On the first enable the list is still empty because Start has not run yet; later enables
        /// hide again what OnDisable restored.
        /// </summary>
        private void OnEnable()
        {
            foreach (GameObject obj in hiddenObjects)
            {
                obj.SetActive(false);
            }
        }

        public void ForceInterruptContract()
        {
            if (currentMissionIndex >= 0 && currentMissionIndex < missions.Length)
            {
                missions[currentMissionIndex].InterruptMission();
            }
        }

        /// <summary>
        /// An index past the end is clamped to the last mission; for example, index 5 with three
        /// missions becomes 2. With no missions the method logs an error and changes nothing.
        /// </summary>
        public void StartMission(int missionIndex, System.Action onFinishContract)
        {
            if (missionIndex < missions.Length)
            {
                currentMissionIndex = missionIndex;
            }
            else if(missions.Length > 0)
            {
                currentMissionIndex = missions.Length - 1;
            }
            else
            {
                Debug.LogError("No avaliable missions!");
                return;
            }

            this.onFinishContract = onFinishContract;

            // Every mission is deactivated, including the one that was running, so only the chosen
            // mission becomes active again.
            foreach (var mission in missions)
            {
                mission.gameObject.SetActive(false);
            }

            ScreenMissionText missionTextScreen = Singleton<GUIController>.Instance.FindScreenWithCast<ScreenMissionText>();
            // The displayed number is one-based, so index 0 shows as 1. The lambda reads
            // currentMissionIndex when the text is finished, not when this call is made.
            missionTextScreen.InitText(currentMissionIndex + 1, CurrentMission.MissionDiscription, () => 
            {
                missions[currentMissionIndex].gameObject.SetActive(true);
                missions[currentMissionIndex].StartMission(OnFinishMission);
            });
            Singleton<GUIController>.Instance.showScreen(missionTextScreen);
        }

        /// <summary>
        /// Interrupts the running mission, then asks for index + 1; past the last mission,
        /// StartMission clamps the index, so the last mission runs again.
        /// </summary>
        public void StartNextMission()
        {
            Debug.Log("Start next mission. Cur index " + currentMissionIndex + "; next index: " + (currentMissionIndex + 1));
            if (currentMissionIndex >= 0 && currentMissionIndex < missions.Length)
            {
                missions[currentMissionIndex].InterruptMission();
            }

            StartMission(currentMissionIndex + 1, onFinishContract);
        }

        public void StartLastMission()
        {
            if (currentMissionIndex >= 0 && currentMissionIndex < missions.Length)
            {
                missions[currentMissionIndex].InterruptMission();
            }

            StartMission(missions.Length - 1, onFinishContract);
        }

        private void FinishContract()
        {
            if (onFinishContract != null)
            {
                onFinishContract();
            }
        }

        /// <summary>
        /// Receives the running mission's result; success is recorded in the profile with this
        /// contract's Id and the mission index.
        /// </summary>
        private void OnFinishMission(bool isSuccess)
        {
            if (isSuccess)
            {
                Singleton<PlayerProfile>.Instance.FinishMission(this.Id, currentMissionIndex, true);
                // Only the final mission ends the contract.
                if (currentMissionIndex == missions.Length - 1)
                {
                    ScreenContractCompleted completeScreen = Singleton<GUIController>.Instance.FindScreenWithCast<ScreenContractCompleted>();
                    if (completeScreen != null)
                    {
                        completeScreen.SetClickAction(FinishContract);
                        Singleton<GUIController>.Instance.showScreen(completeScreen);
                    }
                    else
                    {
                        // Without a completed screen, the contract is finished immediately instead
                        // of waiting for a click.
                        FinishContract();
                    }
                }
                else
                {
                    Singleton<GUIController>.Instance.showScreen<ScreenVictory>();
                }
            }
            else
            {
                Singleton<PlayerProfile>.Instance.FailMission();
                if (Singleton<PlayerProfile>.Instance.IsAutoCompleteShow)
                {
                    Singleton<GUIController>.Instance.showScreen<ScreenAutoComplete>();
                }
                else
                {
                    Singleton<GUIController>.Instance.showScreen<ScreenLose>();
                }
            }
        }

        /// <summary>
        /// Stops the running mission and then takes the same path as a real success, including the
        /// profile record and the victory or completion screen.
        /// </summary>
        public void ForceCompleteMission()
        {
            Debug.Log("Force complete mission " + currentMissionIndex);
            if (currentMissionIndex >= 0 && currentMissionIndex < missions.Length)
            {
                missions[currentMissionIndex].InterruptMission();
            }

            OnFinishMission(true);
        }

        /// <summary>
        /// Restores the objects hidden in Start when the contract is disabled or destroyed; OnEnable
        /// hides them again.
        /// </summary>
        private void OnDisable()
        {
            foreach(GameObject obj in hiddenObjects)
            {
                if (obj != null)
                {
                    obj.SetActive(true);
                }
            }
        }
    }
}
