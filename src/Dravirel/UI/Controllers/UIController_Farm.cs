/*
 * Lets the player plant a seed into the farm slot held in current. Each frame, Show packs every
 * inventory stack whose item has a farmSeed into the front of itemStacks and hides the rest.
 * Right-clicking a shown stack plants it only when current exists and is empty, removes one from
 * the stack and closes the current menu. Closing menus also hides the item tooltip.
 */
using System.Collections.Generic;
using MEC;
using Dravirel.Familiars;
using Dravirel.Inventory;
using Dravirel.UI.Inventory;
using Dravirel.UI.Navigation;
using Dravirel.UI.Tooltips;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    using Scriptable = Dravirel.Item.Scriptable;
    public class UIController_Farm : MonoBehaviour
    {
        public static UIController_Farm Instance;
        /// <summary>
        /// The slot that right-clicks plant into. Nothing happens while it is null.
        /// </summary>
        public FarmSlot current;

        public List<UIStack> itemStacks = new List<UIStack>();

        private void Start()
        {
            Instance = this;

            foreach (UIStack itemStack in itemStacks)
            {
                itemStack.RightClicked.AddListener(ItemsRightClickBehaviour);
            }
            Timing.RunCoroutine(Load());
        }

        private IEnumerator<float> Load()
        {
            while (GameMenusController.Instance == null)
            {
                yield return 0f;
            }
            GameMenusController.Instance.uiClosed += delegate
            {
                Tooltip_Item.Instance.Hide();
            };
        }

        private void Update()
        {
            Show();
        }

        private void Show()
        {
            if (PlayerInventory.Instance == null) return;
            
            // itemStacks must have inventorySize entries, because the packing and hiding loops
            // index up to that size.
            int num = 0;
            for (int i = 0; i < PlayerInventory.inventorySize; i++)
            {
                ItemStack itemStack = PlayerInventory.Instance.items[i];
                if (!itemStack.IsEmpty && IsSeed(itemStack.instance.item))
                {
                    itemStacks[num].gameObject.SetActive(value: true);
                    itemStacks[num].item = itemStack;
                    num++;
                }
            }
            for (; num < PlayerInventory.inventorySize; num++)
            {
                itemStacks[num].gameObject.SetActive(value: false);
            }
        }

        public void ItemsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty && IsSeed(item.instance.item) && current != null)
            {
                // An occupied slot ignores the click, and the stack is kept.
                if (current.isEmpty)
                {
                    current.PlantSeed(item.instance.item.farmSeed);
                    UISoundDatabase.Instance.getFarm.Play();
                    // Only one seed is consumed per planting.
                    item.Remove(1);
                    GameMenusController.Instance.Disable(GameMenusController.Instance.currentMenu, true);
                }
            }
        }

        public bool IsSeed(Scriptable.Item item)
        {
            // An item counts as a seed when it has a farmSeed.
            return item.farmSeed != null;
        }
    }
}
