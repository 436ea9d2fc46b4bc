/*
 * A singleton that owns the active Contract and routes the mission flow. Start waits 0.2 s, then
 * starts the contract from the static selectContractPrefab and selectMissionIndex and raises
 * OnStarted. With a prefab it instantiates the contract under itself and starts the mission a
 * frame later; with null it uses a Contract already among its children. Screens call the replay,
 * next, last, force-complete and fail methods. When the last mission is done, OnFinishContract
 * pays the reward only on the first completion and destroys the contract.
 */
using System.Collections;
using UnityEngine;

namespace Construction
{
    public class MissionController : Singleton<MissionController>
    {
        /// <summary>
        /// These are static, so values written before this scene loads survive the load; null means
        /// a child Contract is used.
        /// </summary>
        public static GameObject selectContractPrefab = null;
        public static int selectMissionIndex = 0;

        private Contract currentContract;

        /// <summary>
        /// Raised once, after the delayed start in StartContractWithDelay.
        /// </summary>
        public System.Action OnStarted;

        public Contract CurrentContract
        {
            get
            {
                return currentContract;
            }
        }

        public Mission CurrentMission
        {
            get
            {
                if (currentContract != null)
                {
                    return currentContract.CurrentMission;
                }

                return null;
            }
        }

        public Transform CurrentTarget
        {
            get
            {
                if (currentContract != null)
                {
                    return currentContract.CurrentMission.CurrentTask.TargetPoint;
                }

                return null;
            }
        }

        void Start()
        {
            Debug.Log("Mission controller started!");
            StartCoroutine(StartContractWithDelay()); 
        }

        IEnumerator StartContractWithDelay()
        {
            yield return new WaitForSeconds(0.2f);
            StartContract(selectContractPrefab, selectMissionIndex);
            if(OnStarted != null)
            {
                OnStarted();
            }
        }

        public void StartContract(GameObject contractPrefab, int missionIndex)
        {
            // An existing contract is destroyed only when a new prefab replaces it; with a null
            // prefab, the child contract is reused.
            if (currentContract != null && contractPrefab != null)
            {
                DestroyObject(currentContract.gameObject);
                currentContract = null;
            }

            if(contractPrefab == null)
            {
                currentContract = GetComponentInChildren<Contract>();
                if (currentContract != null)
                {
                    Debug.Log("missionIndex" + missionIndex);
                    currentContract.StartMission(missionIndex, OnFinishContract);
                }
            }
            else
            {
                GameObject contractObject = Instantiate(contractPrefab);
                contractObject.transform.SetParent(transform, true);
                currentContract = contractObject.GetComponent<Contract>();
                // The wait lets the new contract's Start number and hide its missions before
                // StartMission runs.
                StartCoroutine(DelayStartMission(missionIndex));
            }
        }

        private IEnumerator DelayStartMission(int missionIndex)
        {
            yield return null;
            if (currentContract != null)
            {
                currentContract.StartMission(missionIndex, OnFinishContract);
            }
        }

        /// <summary>
        /// Restarts the same mission index. With a prefab, the contract is destroyed and a fresh
        /// copy is built; with null, the child contract restarts in place.
        /// </summary>
        public void ReplayMission()
        {
            currentContract.ForceInterruptContract();
            StartContract(selectContractPrefab, currentContract.CurrentMissionIndex);
        }

        public void StartNextMission()
        {
            if (currentContract != null)
            {
                currentContract.StartNextMission();
            }
        }

        public void ForceCompleteMission()
        {
            if (currentContract != null)
            {
                currentContract.ForceCompleteMission();
            }
        }

        public void StartLastMission()
        {
            if (currentContract != null)
            {
                currentContract.StartLastMission();
            }
        }

        /// <summary>
        /// The same failure path Contract uses, here for extensions that fail a mission in the
        /// middle of a task.
        /// </summary>
        public void FailMission()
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

        /// <summary>
        /// The first completion adds Reward to the money and marks the contract finished; later
        /// completions only log. In both cases the contract object is destroyed.
        /// </summary>
        void OnFinishContract()
        {
            ContractData contractData = Singleton<PlayerProfile>.Instance.GetContractData(currentContract.Id);
            if (!contractData.finished)
            {
                Singleton<PlayerProfile>.Instance.ChangeMoney(currentContract.Reward);
                Singleton<PlayerProfile>.Instance.FinishContract(currentContract.Id);
                Debug.Log("Contract finished for the first time!");
            }
            else
            {
                Debug.Log("Contract finished one again!");
            }

            DestroyObject(currentContract.gameObject);
            currentContract = null;
        }

    }
}
