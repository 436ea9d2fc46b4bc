/*
 * Keeps the player's progress for the whole session and stores it as one pretty-printed JSON file
 * under Application.persistentDataPath. The progress is money, contracts, purchased and available
 * cars, the story step and a failed-mission counter. Awake sets the file path and Start then
 * loads, so loading relies on that order. When no file exists, defaults are written first, and
 * contract 0 is unlocked on every start. Most mutators change memory and then rewrite the whole
 * file unless autoSave is false. Money changes also notify subscribers with the old and new
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Construction {
    public class PlayerProfile : Singleton<PlayerProfile> {
        private const string DATA_FILE_NAME = "playerProfile.json";
        /// <summary>
        /// IsAutoCompleteShow turns true after three failures in a row, because FinishMission and
        /// ClearFailCounter reset the counter.
        /// </summary>
        private const int MAX_FAIL_MISSIONS = 3;

        private string dataPath;

        private int money;
        /// <summary>
        /// Looked up by id with a linear search; each id is added only after FindIndex misses, so
        /// ids stay unique.
        /// </summary>
        private List<ContractData> contracts = new List<ContractData>();
        private List<string> purchasedCars = new List<string>();
        private List<string> avaliableCars = new List<string>();
        private int currentHistoryStepId;
        private bool storyFinished;
        private int failedMissionCount;

        private Action<int, int> onChangeMoneyAction;

        public int Money {
            get { return money; }
        }

        public int CurrentHistoryStepId {
            get { return currentHistoryStepId; }
        }

        public bool IsStoryFinished {
            get { return storyFinished; }
        }

        /// <summary>
        /// Returns the live list, so changes made through it skip Save until another call saves.
        /// </summary>
        public List<string> PurchasedCars {
            get { return purchasedCars; }
        }

        public bool IsAutoCompleteShow {
            get { return failedMissionCount >= MAX_FAIL_MISSIONS; }
        }

        private void Awake() {
            DontDestroyOnLoad(gameObject);

            // Must be set before Start calls Load, which reads and writes this path.
            dataPath = Path.Combine(Application.persistentDataPath, DATA_FILE_NAME);
            Debug.Log("Profile path: " + dataPath);
        }

        private void Start() {
            Load();
            // Runs after loading, so contract 0 is unlocked and saved even for an existing
            // profile.
            UnlockContract(0);
        }

        private void Init() {
            // A new profile starts with 1,200,000 money and the same three cars both purchased and
            // available.
            money = 1200000;
            contracts.Clear();
            purchasedCars.Clear();
            avaliableCars.Clear();
            currentHistoryStepId = 0;
            storyFinished = false;
            failedMissionCount = 0;

            purchasedCars.Add(CarType.Truck.ToString());
            purchasedCars.Add(CarType.Excavator.ToString());
            purchasedCars.Add(CarType.CraneTower.ToString());

            avaliableCars.Add(CarType.Truck.ToString());
            avaliableCars.Add(CarType.Excavator.ToString());
            avaliableCars.Add(CarType.CraneTower.ToString());
        }

        /// <summary>
        /// Defaults to a locked, unfinished contract; callers overwrite id and the flags they need.
        /// </summary>
        private ContractData CreateContract() {
            var contract = new ContractData();
            contract.locked = true;
            contract.finished = false;
            contract.id = 0;
            contract.maxUnlockedMission = 0;

            return contract;
        }

        private PlayerData SerializeTo() {
            var data = new PlayerData();
            data.money = money;
            data.currentHistoryStepId = currentHistoryStepId;
            // Lists are copied into the array fields of PlayerData that JsonUtility writes.
            data.purchasedCars = purchasedCars.ToArray();
            data.contracts = contracts.ToArray();
            data.avaliableCars = avaliableCars.ToArray();
            data.storyFinished = storyFinished;
            data.failedMissingCount = failedMissionCount;

            return data;
        }

        private void DeserializeFrom(PlayerData data) {
            money = data.money;
            currentHistoryStepId = data.currentHistoryStepId;
            // Replaces the lists with new ones built from the loaded arrays.
            purchasedCars = data.purchasedCars.ToList();
            avaliableCars = data.avaliableCars.ToList();
            contracts = data.contracts.ToList();
            storyFinished = data.storyFinished;
            failedMissionCount = data.failedMissingCount;
        }

        private void Save() {
            var data = SerializeTo();
            var jsonTxt = JsonUtility.ToJson(data, true);
            // Overwrites the whole file each time with the full current state.
            File.WriteAllText(dataPath, jsonTxt);
        }

        private void Load() {
            Debug.Log("Load player profile");
            if (File.Exists(dataPath)) {
                var jsonTxt = File.ReadAllText(dataPath);
                var data = JsonUtility.FromJson<PlayerData>(jsonTxt);
                DeserializeFrom(data);
            }
            else {
                // With no file, defaults are built and saved at once, so the next launch takes the
                // load branch.
                Init();
                Save();
            }
        }

        /// <summary>
        /// Handlers receive (old, new); removal needs the same delegate instance.
        /// </summary>
        public void AddChangeMoneyActoin(Action<int, int> onChangeMoney) {
            onChangeMoneyAction += onChangeMoney;
        }

        public void RemoveChangeMoneyActoin(Action<int, int> onChangeMoney) {
            onChangeMoneyAction -= onChangeMoney;
        }

        public void SetMoney(int money, bool autoSave = true) {
            var oldValue = this.money;
            this.money = money;
            if (onChangeMoneyAction != null) {
                // Subscribers are told before the save, and only when at least one is attached.
                onChangeMoneyAction(oldValue, this.money);
            }

            if (autoSave) {
                Save();
            }
        }

        public void ChangeMoney(int money, bool autoSave = true) {
            var oldValue = this.money;
            // Adds a delta, so spending passes a negative value: 1,200,000 with
            // ChangeMoney(-300000) notifies (1200000, 900000).
            this.money += money;
            if (onChangeMoneyAction != null) {
                onChangeMoneyAction(oldValue, this.money);
            }

            if (autoSave) {
                Save();
            }
        }

        public void SetHistoryStep(int stepId, bool autoSave = true) {
            Debug.Log("Set history step " + stepId);
            currentHistoryStepId = stepId;

            if (autoSave) {
                Save();
            }
        }

        public void UnlockContract(int contractId, bool autoSave = true) {
            var index = contracts.FindIndex(data => data.id == contractId);
            // An unknown id becomes a new unlocked contract rather than being ignored.
            if (index == -1) {
                var contract = CreateContract();
                contract.id = contractId;
                contract.locked = false;
                contracts.Add(contract);
            }
            else {
                contracts[index].locked = false;
            }

            if (autoSave) {
                Save();
            }
        }

        public void FinishContract(int contractId, bool autoSave = true) {
            var index = contracts.FindIndex(data => data.id == contractId);
            if (index == -1) {
                var contract = CreateContract();
                contract.id = contractId;
                contract.locked = false;
                contract.finished = true;
                contracts.Add(contract);
            }
            else {
                contracts[index].finished = true;
            }

            // Finishing a contract chains to the next id, so finishing 2 unlocks 3.
            UnlockContract(contractId + 1);

            if (autoSave) {
                Save();
            }
        }

        public void FinishMission(int contractId, int missionNumber, bool autoSave = true) {
            var index = contracts.FindIndex(data => data.id == contractId);
            if (index == -1) {
                var contract = CreateContract();
                contract.id = contractId;
                contract.locked = false;
                contract.maxUnlockedMission = missionNumber + 1;
                contracts.Add(contract);
            }
            else {
                var lastMission = contracts[index].maxUnlockedMission;
                // Keeps the highest value reached: with 3 stored, finishing mission 1 leaves 3 and
                // finishing mission 3 gives 4.
                contracts[index].maxUnlockedMission = Math.Max(lastMission, missionNumber + 1);
            }

            // Any success breaks the failure streak that IsAutoCompleteShow counts.
            failedMissionCount = 0;
            if (autoSave) {
                Save();
            }
        }

        public void FailMission(bool autoSave = true) {
            failedMissionCount++;
            if (autoSave) {
                Save();
            }
        }

        public void ClearFailCounter(bool autoSave = true) {
            failedMissionCount = 0;
            if (autoSave) {
                Save();
            }
        }

        public void AddCar(string carName, bool autoSave = true) {
            if (!purchasedCars.Contains(carName)) {
                purchasedCars.Add(carName);
            }

            if (autoSave) {
                Save();
            }
        }

        public bool IsCarPurchased(string carName) {
            // Debug mode reports every car as purchased regardless of saved data.
            if (Singleton<GameManager>.Instance.IsDebug) {
                return true;
            }

            return purchasedCars.Contains(carName);
        }

        public bool IsCarLocked(string carName) {
            // Debug mode reports every car as unlocked.
            if (Singleton<GameManager>.Instance.IsDebug) {
                return false;
            }

            return !avaliableCars.Contains(carName);
        }

        public void UnlockCar(string carName, bool autoSave = true) {
            // Once added, IsCarLocked returns false for this name.
            avaliableCars.Add(carName);

            if (autoSave) {
                Save();
            }
        }

        public void FinishStory() {
            Debug.Log("Story finished");
            storyFinished = true;
            // Always saved at once; it has no autoSave flag.
            Save();
        }

        public ContractData GetContractData(int contractId) {
            var index = contracts.FindIndex(data => data.id == contractId);
            if (index < 0) {
                // Unknown ids give null, which callers such as ContractFinishedCondition check.
                return null;
            }

            // Returns the stored object itself, so changes to it reach the next Save.
            return contracts[index];
        }
    }
}
