/*
 * Drives the vendor panel. Each frame the item grid mirrors the player inventory, the store grid
 * shows one unit of each item on the targeted Vendor's sell list, and price texts show the wallet
 * and, while hovering a store slot, the purchase cost. Right-click and the two action clicks sell
 * one unit, up to ten, or a whole stack at 80% of the item price. Right-clicking a store slot buys
 * amount.value units one at a time, each checked against the wallet.
 */
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.UI.Inventory;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Dravirel.Sensors;
using Dravirel.UI.Tooltips;
using TordeVel.Internationalization;

namespace Dravirel.UI.Controllers
{
    using NumberBox = UW1.NumberBox;
    public class UIController_Vendor : MonoBehaviour
    {
        public GameObject itemGrid;
        public GameObject storeGrid;

        public List<UIStack> itemStacks = new List<UIStack>();
        public List<UIStack> storeStacks = new List<UIStack>();
        public NumberBox amount;

        public TextMeshProUGUI goldStoreText;
        public TextMeshProUGUI silverStoreText;
        public TextMeshProUGUI cooperStoreText;
        public TextMeshProUGUI goldItemsText;
        public TextMeshProUGUI silverItemsText;
        public TextMeshProUGUI cooperItemsText;

        private GameObject currentTarget
        {
            get
            {
                return InteractionDetector.Instance.target;
            }
        }

        private Vendor.SellList currentSellList
        {
            get
            {
                // Only a target tagged Vendor counts; without one the store grid keeps whatever it
                // last showed.
                if (currentTarget != null && currentTarget.tag.Equals("Vendor"))
                {
                    return currentTarget.GetComponent<Vendor.VendorList>().list;
                }
                else return null;
            }
        }

        private void Start()
        {
            // Slots are collected from the grid children in order, so child order sets the index
            // that Show maps onto inventory and sell-list entries.
            for (int i = 0; i < itemGrid.transform.childCount; i++)
            {
                itemStacks.Add(itemGrid.transform.GetChild(i).GetComponent<UIStack>());
                itemStacks[i].RightClicked.AddListener(ItemsRightClickBehaviour);
                itemStacks[i].OnActionOne.AddListener(ItemsActionClickBehaviour);
                itemStacks[i].OnActionTwo.AddListener(ItemsAction2ClickBehaviour);
            }
            for (int i = 0; i < storeGrid.transform.childCount; i++)
            {
                storeStacks.Add(storeGrid.transform.GetChild(i).GetComponent<UIStack>());
                storeStacks[i].RightClicked.AddListener(StoreRightClickBehaviour);
                // Store slots get only the buy handler and are flagged as not selling.
                storeStacks[i].sell = false;
            }
        }

        private void Update()
        {
            Show();
        }

        private void Show()
        {
            if (PlayerInventory.Instance == null) return;

            // Slot i mirrors inventory slot i directly, so itemStacks needs at least
            // PlayerInventory.inventorySize entries.
            for (int i = 0; i < PlayerInventory.inventorySize; i++)
            {
                itemStacks[i].item = PlayerInventory.Instance.items[i];
            }

            if (currentSellList != null)
            {
                // Each listed item is rewritten as a fresh one-unit stack every frame; slots past
                // the list length are hidden, and storeStacks must be at least as long as the
                // list.
                for (int i = 0; i < currentSellList.items.Count; i++)
                {
                    storeStacks[i].item.Put(new ItemInstance(currentSellList.items[i]), 1);
                    storeStacks[i].gameObject.SetActive(true);
                }
                for (int i = currentSellList.items.Count; i < storeStacks.Count; i++)
                {
                    storeStacks[i].gameObject.SetActive(false);
                }
            }

            goldStoreText.text = "0";
            silverStoreText.text = "0";
            cooperStoreText.text = "0";
           // The item texts show the three parts of the wallet's money array, not an item price.
           int[] itemPrice = Wallet.Instance.moneyArray;

            goldItemsText.text = itemPrice[0].ToString();
            silverItemsText.text = itemPrice[1].ToString();
            cooperItemsText.text = itemPrice[2].ToString();


            GameObject cStack = Tooltip_Item.Instance.tooltipTarget;
            if (cStack != null && cStack.GetComponent<UIStack>() != null)
            {
                var stack = cStack.GetComponent<UIStack>().item;
                if (InsideStore(stack))
                {
                    // The store texts show amount.value times the hovered item's price, split by
                    // MoneySplitter into three parts; they stay "0" unless the tooltip is over a
                    // store slot.
                    itemPrice = MoneySplitter.Split(amount.value * stack.instance.item.price);

                    goldStoreText.text = itemPrice[0].ToString();
                    silverStoreText.text = itemPrice[1].ToString();
                    cooperStoreText.text = itemPrice[2].ToString();
                }
            }


        }

        public bool InsideStore(ItemStack stack)
        {
            // Matches by comparing each store slot's stack with ==.
            return storeStacks.FirstOrDefault(s => s.item == stack) != null;
        }

        public void ItemsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                // Sale value is 80% of the price, truncated by the int cast: a price of 7 pays 5.
                Wallet.Instance.AddMoney((int)(item.instance.item.price * 0.8f));
                item.Remove(1);
            }
        }

        public void ItemsActionClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                // Sells up to 10 units; the total is truncated once, so 10 units at price 7 pay
                // 56.
                int amount = 10;
                if (item.amount < 10)
                {
                    amount = item.amount;
                }
                Wallet.Instance.AddMoney((int)(item.instance.item.price * 0.8f * amount));
                item.Remove(amount);
            }
        }
        public void ItemsAction2ClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                Wallet.Instance.AddMoney((int)(item.instance.item.price * 0.8f * item.amount));
                item.Remove(item.amount);
            }
        }

        public void StoreRightClickBehaviour(ItemStack item)
        {
            // Each iteration buys one unit at full price, added as Common, if the wallet covers
            // it; a failing iteration posts the chat message and error sound, and the loop goes
            // on, so each remaining iteration repeats it.
            for(int i = 0; i < amount.value; i++)
            {
                if (!item.IsEmpty)
                {
                    if (Wallet.Instance.money >= item.instance.item.price)
                    {
                        PlayerInventory.Instance.AddItemByID(item.instance.item.ID, 1, Rarity.Common, 0);
                        Wallet.Instance.RemoveMoney(item.instance.item.price);
                    }
                    else
                    {
                        Chat.Instance.WriteText(InternationalizationManager.GetString("no-money", 0, "Not enough gold"), true);
                        UISoundDatabase.Instance.uiError.Play();
                    }
                }
                else
                {
                    UISoundDatabase.Instance.uiError.Play();
                }
            }
        }

    }
}
