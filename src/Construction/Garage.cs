/*
 * On Start, shows or hides each garage car model depending on whether the player profile reports
 * its car type, by enum name, as purchased.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Construction
{
    [Serializable]
    public class CarInGarage{
        public GameObject carModel;
        public CarType type;
    }
    public class Garage: MonoBehaviour{
        [SerializeField]
        private CarInGarage[] cars;

        private void Start() {
            foreach (var car in cars)
            {
                var isPurchased = Singleton<PlayerProfile>.Instance.IsCarPurchased(car.type.ToString());
                
                car.carModel.SetActive(isPurchased);
            }
        }
    }
}
