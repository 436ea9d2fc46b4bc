using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    /// <summary>
    /// The shop window: a ShopItemButton per item of the Shop; a click buys the item and marks its
    /// button bought, so it cannot be charged again.
    /// </summary>
    public class ScreenShop : Screen
    {
        [SerializeField]
        private Shop shop;

        [SerializeField]
        private ShopItemButton buttonPrefab;

        private Dictionary<int, ShopItemButton> buttons = new Dictionary<int, ShopItemButton>();

        /// <summary>
        /// The buttons are built a frame later, once the Shop's Start has built its items. Started
        /// before the event, whose dialog may hide the window.
        /// </summary>
        protected override void OnShow()
        {
            StartCoroutine(ShowItems());
            Singleton<StoryController>.Instance.RaiseEvent(StoryEvent.ShopOpened);
        }

        private IEnumerator ShowItems()
        {
            yield return null;
            // The old buttons go, so showing the window again shows the profile's cars anew.
            foreach (var button in buttons.Values)
            {
                Destroy(button.gameObject);
            }
            buttons.Clear();
            shop.UpdateShopItems();
            foreach (var item in shop.GetShopItems())
            {
                var button = Instantiate(buttonPrefab);
                button.transform.SetParent(transform, false);
                button.Init(item, OnItemClick);
                buttons.Add(item.id, button);
            }
        }

        private void OnItemClick(int id)
        {
            if (shop.CheckForPurchase(id))
            {
                shop.PurchaseItem(id);
                buttons[id].Purchase();
            }
        }
    }
}
