using Dravirel.GameInput;
using Dravirel.Inventory;
using Dravirel.Item.Scriptable;
using Dravirel.RPG;
using Dravirel.UI.Controllers;
using Dravirel.UI.Tooltips;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Visualizers{
    /// <summary>
    /// One shortcut slot bound to an input action name. Each frame it shows the favourited item and
    /// how many the player holds, drops the item from favourites once none are left, and consumes
    /// one when the action is pressed.
    /// </summary>
    public class Visualizer_Shortcut : MonoBehaviour {
        public string action;
        public Image icon;
        public TextMeshProUGUI amountText;
        public CanvasGroup fade;
        public Item.Scriptable.Item item;
        PlayerInventory _inventory => PlayerInventory.Instance;

        /// <summary>
        /// Held count comes from the inventory, with 0 when no item is set.
        /// </summary>
        int amount{ get{
            if(item == null){
                return 0;
            }
            return _inventory.Has(item);
        }}
        void Update(){
            // Does nothing until the inventory singleton exists.
            if(PlayerInventory.Instance == null) return;
            Show();
            if(item == null) return;
            // Unfavoriting goes through the shortcut controller once the held count reaches 0.
            if(amount <= 0) UIController_Shortcut.Instance.Unfavorite(item);
            // The action is a Rewired action name, and pressing it does nothing while the player
            // is paralyzed.
            if(ButtonHolder.player.GetButtonDown(action) && !Swift.Instance.Paralyzed) _inventory.Consume(item, 1);
        }

        private void Show() {
            if(item == null) {
                fade.alpha = 0;
                amountText.text = "";
                return;
            }
            icon.sprite = item.sprite;
            fade.alpha = 1;
            // A count of 1 shows no number, the same as in the perk slot.
            amountText.text = amount > 1 ? amount.ToString() : "";
        }

        /// <summary>
        /// Right-click shows the tooltip and then uses one item, without the paralysis check.
        /// </summary>
        public void RightClickInvoker(){
            Tooltip_Item.Instance.ShowBase(item, gameObject);
            _inventory.Consume(item, 1);
        }        
        public void OnSelectInvoker() => Tooltip_Item.Instance.ShowBase(item, gameObject);
        public void OnDeselectInvoker() => Tooltip_Item.Instance.Hide();
        public void OnMouseEnterInvoker() => Tooltip_Item.Instance.ShowBase(item, gameObject);
        public void OnMouseExitInvoker() => Tooltip_Item.Instance.Hide();

    }
}
