/*
 * Story action that adds the configured amount, negative to subtract, to the player's money.
 */
using UnityEngine;

namespace Construction {
    public class ChangeMoneyAction : MonoBehaviour, IStoryAction {
        [SerializeField] private int money;

        public void Action() {
            Singleton<PlayerProfile>.Instance.ChangeMoney(money);
        }
    }
}
