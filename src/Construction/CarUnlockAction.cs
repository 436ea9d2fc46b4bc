/*
 * Story action that, when run, unlocks each configured car type in the player profile by its enum
 * name.
 */
using UnityEngine;

namespace Construction {
    public class CarUnlockAction : MonoBehaviour, IStoryAction {
        [SerializeField] private CarType[] unlockCars;

        public void Action() {
            foreach (var car in unlockCars) {
                Singleton<PlayerProfile>.Instance.UnlockCar(car.ToString());
            }
        }
    }
}
