/*
 * Displays one shop entry. Init stores an item's data and a click callback, and Start reads those
 * fields, so Init must run before Start. Start sets the caption, the icon and one of three states:
 * locked, buyable or bought. Click passes the stored id to the callback, and Purchase switches the
 * entry to the bought state.
 */
using UnityEngine;
using UnityEngine.UI;
using GM.Localization;

namespace Construction
{
    public class ShopItemButton : MonoBehaviour
    {
        [SerializeField] private Image lockImage;
        [SerializeField] private Image itemImage;
        [SerializeField] private Image needPurchaseImage;
        [SerializeField] private Button itemButton;
        [SerializeField] private Text caption;
        [SerializeField] private Text costText;

        /// <summary>
        /// Stays -1 until Init runs, so a Click before Init reports -1.
        /// </summary>
        private int id = -1;
        private Sprite itemIcon;
        private string title;
        private bool locked;
        private bool purchased;
        private int cost;
        private System.Action<int> onClick;

        private void Start()
        {
            // The title is used as a localization key, not as the text shown.
            caption.text = LocalizationService.Instance.GetTextByKey(title);
            itemImage.sprite = itemIcon;
            
            // The locked state wins even if the item is also marked purchased.
            if (locked)
            {
                lockImage.gameObject.SetActive(true);
                itemButton.interactable = false;
            }
            else if (!purchased)
            {
                needPurchaseImage.gameObject.SetActive(true);
                costText.text = cost.ToString();
                itemButton.interactable = true;
            }
            else
            {
                itemButton.interactable = false;
            }
        }

        /// <summary>
        /// Changes only this button's own state and visuals and does not call the click callback.
        /// </summary>
        public void Purchase()
        {
            purchased = true;
            needPurchaseImage.gameObject.SetActive(false);
            itemButton.interactable = false;
        }

        public void Init(ShopItem shopItem, System.Action<int> onClick)
        {
            this.id = shopItem.id;
            this.itemIcon = shopItem.icon;
            this.title = shopItem.title;
            this.locked = shopItem.locked;
            this.purchased = shopItem.purchased;
            this.cost = shopItem.cost;
            this.onClick = onClick;
        }

        public void Click()
        {
            // Without Init the callback is null, so the click does nothing.
            onClick?.Invoke(id);
        }
    }
}
