using TNRD;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    /// <summary>
    /// One entry of a ContractsConfig asset. missionsConfig carries its own contractId, which this
    /// class never compares against id.
    /// </summary>
    [Serializable]
    public class ContractConfig
    {
        /// <summary>
        /// Contract id.
        /// </summary>
        public int id;

        /// <summary>
        /// Sprite for list pf contracts.
        /// </summary>
        public Sprite sprite;

        /// <summary>
        /// Contract map prefab.
        /// </summary>
        public GameObject prefab;

        /// <summary>
        /// Name of contract.
        /// </summary>
        public string contractName;

        /// <summary>
        /// Missions config with cars and parameters for mission.
        /// </summary>
        public MissionsConfig missionsConfig;

        /// <summary>
        /// List of car need for this contract.
        /// </summary>
        public CarType[] needCars;
    }

    [CreateAssetMenu(fileName = "ContractsConfig", menuName = "Construction/Contract")]
    public class ContractsConfig : ScriptableObject
    {
        public ContractConfig[] contracts;
    }
}
