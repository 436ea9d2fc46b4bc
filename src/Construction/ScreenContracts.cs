using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Construction
{
    /// <summary>
    /// The contract choice: the contracts of the config as the profile has them, then the missions
    /// of the chosen one. While levels are locked, a locked contract or a mission past the profile's
    /// maxUnlockedMission is refused.
    /// </summary>
    public class ScreenContracts : Screen
    {
        [SerializeField]
        private ContractsConfig contractsConfig;

        /// <summary>
        /// A contract's button, interactable when it can be chosen: its Text shows the name, its
        /// Image (hidden) marks it finished.
        /// </summary>
        [SerializeField]
        private Button contractPrefab;

        [SerializeField]
        private Transform contractsList;

        /// <summary>
        /// A mission's button, interactable when it can be chosen: its Text shows the number.
        /// </summary>
        [SerializeField]
        private Button missionPrefab;

        /// <summary>
        /// Holds the missions' buttons only: a contract's choice replaces them.
        /// </summary>
        [SerializeField]
        private GameObject missionsPopup;

        private ContractConfig selectedContract;

        protected override void OnShow()
        {
            Clear(contractsList);
            for (var i = 0; i < contractsConfig.contracts.Length; i++)
            {
                var contract = contractsConfig.contracts[i];
                var data = Singleton<PlayerProfile>.Instance.GetContractData(contract.id);
                var index = i;
                var item = AddItem(contractPrefab, contractsList, contract.contractName, () => OnContractClick(index));
                item.interactable = !IsLocked(data);
                item.GetComponentInChildren<Image>(true).gameObject.SetActive(data != null && data.finished);
            }

            Singleton<StoryController>.Instance.RaiseEvent(StoryEvent.ContractsOpened);
        }

        /// <summary>
        /// Offers the missions of the contract at that index of the config.
        /// </summary>
        public void OnContractClick(int index)
        {
            var contract = contractsConfig.contracts[index];
            if (IsLocked(Singleton<PlayerProfile>.Instance.GetContractData(contract.id)))
            {
                return;
            }

            selectedContract = contract;
            Clear(missionsPopup.transform);
            for (var i = 0; i < contract.missionsConfig.missions.Count; i++)
            {
                var mission = i;
                AddItem(missionPrefab, missionsPopup.transform, (i + 1).ToString(), () => OnMissionClick(mission)).interactable = !IsLocked(contract, i);
            }
            missionsPopup.SetActive(true);

            Singleton<StoryController>.Instance.RaiseEvent(StoryEvent.ContractPopupOpened);
        }

        /// <summary>
        /// Starts the mission at that index of the chosen contract in the game scene.
        /// </summary>
        public void OnMissionClick(int index)
        {
            if (IsLocked(selectedContract, index))
            {
                return;
            }

            MissionController.selectContractPrefab = selectedContract.prefab;
            MissionController.selectMissionIndex = index;
            Singleton<GUIController>.Instance.showScreen<ScreenLoading>();
            SceneManager.LoadScene(GameManager.GAME_SCENE_NAME);
        }

        /// <summary>
        /// A contract the profile has not unlocked is locked.
        /// </summary>
        private bool IsLocked(ContractData data)
        {
            return Singleton<GameManager>.Instance.IsLockLevels && (data == null || data.locked);
        }

        private bool IsLocked(ContractConfig contract, int mission)
        {
            return Singleton<GameManager>.Instance.IsLockLevels && mission > Singleton<PlayerProfile>.Instance.GetContractData(contract.id).maxUnlockedMission;
        }

        private static Button AddItem(Button prefab, Transform list, string caption, UnityAction click)
        {
            var item = Instantiate(prefab);
            item.transform.SetParent(list, false);
            item.GetComponentInChildren<Text>(true).text = caption;
            item.onClick.AddListener(click);
            return item;
        }

        private static void Clear(Transform list)
        {
            foreach (var item in list.GetComponentsInChildren<Button>(true))
            {
                Destroy(item.gameObject);
            }
        }
    }
}
