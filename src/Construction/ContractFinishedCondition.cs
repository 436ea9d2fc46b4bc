/*
 * Story precondition that passes only when the configured contract exists in the profile and is
 * marked finished.
 */
using UnityEngine;

namespace Construction {
    public class ContractFinishedCondition : MonoBehaviour, IPrevCondition {
        [SerializeField] private int contractId;

        public bool CheckCondition() {
            var data = Singleton<PlayerProfile>.Instance.GetContractData(contractId);
            return data != null && data.finished;
        }
    }
}
