/*
 * Builds the car shop from CarsConfig at Start, giving items ids from 1 in config order, with
 * locked and purchased flags read from PlayerProfile. Buying checks that the player has enough
 * money, deducts the cost, records the car as purchased and refreshes every item's flags from the
 * profile.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Construction {
    public class ShopItem {
        public int id;
        public string title;
        public Sprite icon;
        public int cost;
        public bool locked;
        public bool purchased;
        public CarType type;
    }

    public class Shop : MonoBehaviour {
        [SerializeField] private CarsConfig cars;

        /// <summary>
        /// Keyed by the same id stored in each item, which the UI passes back to CheckForPurchase
        /// and PurchaseItem.
        /// </summary>
        private Dictionary<int, ShopItem> shopItems = new Dictionary<int, ShopItem>();

        private void Start() {
            shopItems.Clear();
            var index = 1;
            foreach (var car in cars.cars) {
                var item = new ShopItem {
                    id = index,
                    title = car.name,
                    cost = car.cost,
                    icon = car.sprite,
                    locked = Singleton<PlayerProfile>.Instance.IsCarLocked(car.carType.ToString()),
                    purchased = Singleton<PlayerProfile>.Instance.IsCarPurchased(car.carType.ToString()),
                    type = car.carType
                };
                shopItems.Add(index, item);
                index++;
            }

            UpdateShopItems();
        }

        /// <summary>
        /// Re-reads the flags from the profile; call it after anything outside the shop changes
        /// cars.
        /// </summary>
        public void UpdateShopItems() {
            foreach (var item in shopItems.Values) {
                item.locked = Singleton<PlayerProfile>.Instance.IsCarLocked(item.type.ToString());
                item.purchased = Singleton<PlayerProfile>.Instance.IsCarPurchased(item.type.ToString());
            }
        }

        public List<ShopItem> GetShopItems() {
            // A new list each call, but the items are the shared objects that later refreshes
            // update.
            return shopItems.Values.ToList();
        }

        public bool CheckForPurchase(int id) {
            if (shopItems.TryGetValue(id, out var item)) {
                // Equal money is enough: with 500 money, a cost of 500 passes. Unknown ids return
                // false.
                if (Singleton<PlayerProfile>.Instance.Money >= item.cost) {
                    return true;
                }
            }

            return false;
        }

        public void PurchaseItem(int id) {
            if (shopItems.TryGetValue(id, out var item) && CheckForPurchase(id)) {
                // Money is deducted before the car is added; each of the two calls saves the
                // profile.
                Singleton<PlayerProfile>.Instance.ChangeMoney(-item.cost);
                Singleton<PlayerProfile>.Instance.AddCar(item.type.ToString());

                UpdateShopItems();
            }
        }
    }
}
