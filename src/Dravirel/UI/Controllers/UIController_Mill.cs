/*
 * Drives a mill screen where the player moves fuel and reagents between the inventory and the
 * mill, and takes results back out. Start collects the slot widgets from their grids and hooks
 * their click events. Update waits until the PlayerInventory and Mill singletons exist and binds
 * the fuel slot once; from then on it calls Show each frame, which copies inventory, reagent and
 * output stacks into the widgets. The click handlers route stacks by whether the item is in the
 * fuels or reagents list, and BuyTier and ToggleState pass tier purchases and the on/off switch to
 * the mill.
 */
using System;
using System.Collections.Generic;
using Dravirel.Inventory;
using Dravirel.Tables;
using Dravirel.UI.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    public class UIController_Mill : MonoBehaviour
    {
        public UIStack fuel;
        public Image fuelBar;
        
        [Space(10)]
        public Toggle millToggle;
        public GameObject onGroup;
        public GameObject offGroup;

        [Space(10)]
        public GameObject itemGrid;

        [Space(10)]
        public GameObject outputGrid;

        /// <summary>
        /// Filled in Start from itemGrid's children. Show indexes it up to
        /// PlayerInventory.inventorySize, so the grid needs at least that many child slots.
        /// </summary>
        public List<UIStack> itemStacks = new List<UIStack>();
        [Space(10)]
        public List<GameObject> unlockedTierGrid = new List<GameObject>();
        public List<GameObject> lockedTierGrid = new List<GameObject>();
        /// <summary>
        /// Built from every tier grid in list order, whether or not the grid is active, so index i
        /// lines up with mill.reagents[i] in Show.
        /// </summary>
        public List<UIStack> reagentStacks = new List<UIStack>();
        public List<UIStack> outputStacks = new List<UIStack>();

        public List<Item.Scriptable.Item> fuels = new List<Item.Scriptable.Item>();
        public List<Item.Scriptable.Item> reagents = new List<Item.Scriptable.Item>();
        
        private PlayerInventory inventory;
        private Mill mill;

        private void Start()
        {
            for (int i = 0; i < itemGrid.transform.childCount; i++)
            {
                itemStacks.Add(itemGrid.transform.GetChild(i).GetComponent<UIStack>());
                itemStacks[i].RightClicked.AddListener(ItemsRightClickBehaviour);
                itemStacks[i].OnActionOne.AddListener(SplitBehavior);
            }
            
            foreach (var u in unlockedTierGrid)
            {
                for (int i = 0; i < u.transform.childCount; i++)
                {
                    reagentStacks.Add(u.transform.GetChild(i).GetComponent<UIStack>());
                    reagentStacks[reagentStacks.Count - 1].RightClicked.AddListener(ReagentsRightClickBehaviour);
                }
            }

            // Only the first seven children of outputGrid are taken, so it must have at least
            // seven. Show then reads mill.output up to this count.
            for (int i = 0; i < 7; i++)
            {
                outputStacks.Add(outputGrid.transform.GetChild(i).GetComponent<UIStack>());
                outputStacks[i].RightClicked.AddListener(ReagentsRightClickBehaviour);
            }
            
            // Subscribe to actions
            millToggle.onValueChanged.AddListener(ToggleState);
        }

        private void Update()
        {
            if (inventory == null)
            {
                inventory = PlayerInventory.Instance;
            }

            // This branch runs once, on the first frame Mill.Instance is found. Show is not called
            // on that frame, only on later ones.
            if (mill == null)
            {
                mill = Mill.Instance;
                fuel.item = mill.fuel;
                
                fuel.RightClicked.AddListener(ReagentsRightClickBehaviour);

                // Starts at 1 because tier 0 has no locked cover: unlocked grid i pairs with
                // locked grid i - 1. With currentTier 2, grids 1 and 2 are shown and covers 0 and
                // 1 are hidden.
                for (int i = 1; i < unlockedTierGrid.Count; i++)
                {
                    if (i <= mill.currentTier)
                    {
                        unlockedTierGrid[i].SetActive(true);
                        lockedTierGrid[i - 1].SetActive(false);
                    }
                }
                
            }
            else
            {
                Show();
                // The fill is the fuel count as a share of a full stack, so half a full stack
                // gives 0.5.
                fuelBar.fillAmount = fuel.item.amount / (float)ItemStack.maxStackSize;
            }
        }

        private void Show()
        {
            if (inventory == null)
            {
                return;
            }
            
            // j packs matching items to the front. Items that are neither fuel nor reagent are
            // skipped, so the widgets follow inventory order without gaps, and every widget from j
            // on is hidden.
            int j = 0;
            for (int i = 0; i < PlayerInventory.inventorySize; i++)
            {
                if (!inventory.items[i].IsEmpty)
                {
                    if (fuels.Contains(inventory.items[i].instance.item) || reagents.Contains(inventory.items[i].instance.item))
                    {
                        itemStacks[j].gameObject.SetActive(true);
                        itemStacks[j].item = inventory.items[i];
                        j++;
                    }
                }
            }

            for (; j < PlayerInventory.inventorySize; j++)
            {
                itemStacks[j].gameObject.SetActive(false);
            }

            for (int i = 0; i < reagentStacks.Count; i++)
            {
                reagentStacks[i].item = mill.reagents[i].stack;
            }

            for (int i = 0; i < outputStacks.Count; i++)
            {
                outputStacks[i].item = mill.output[i];
            }
        }

        public void ItemsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                // Reagents are tested first, so an item in both lists goes to mill.Add rather than
                // to the fuel slot.
                if (IsInsideReagents(item.instance.item))
                {
                    mill.Add(item);
                }
                else if (IsInsideFuel(item.instance.item))
                {
                    // Fuel is not added. It is swapped with whatever the mill's fuel slot holds.
                    inventory.Swap(mill.fuel, item);
                }
            }
        }

        /// <summary>
        /// Shared by the reagent, output and fuel slots: a non-empty stack is handed back to the
        /// inventory through AddItem.
        /// </summary>
        public void ReagentsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                inventory.AddItem(item);
            }
        }

        public void SplitBehavior(ItemStack item)
        {
            // Only reagents are dealt into the reagent slots; fuel goes by the right click alone.
            if (!item.IsEmpty && IsInsideReagents(item.instance.item))
            {
                mill.Split(item);
            }
        }

        /// <summary>
        /// tier must be at least 1, since its locked cover sits at tier - 1. The grids change only
        /// when mill.BuyTier reports success.
        /// </summary>
        public void BuyTier(int tier)
        {
            if (mill.BuyTier(tier))
            {
                unlockedTierGrid[tier].SetActive(true);
                lockedTierGrid[tier - 1].SetActive(false);
            }
        }

        public void ToggleState(bool state)
        {
            mill.isOn = state;
            onGroup.SetActive(state);
            offGroup.SetActive(!state);
        }

        public bool IsInsideFuel(Item.Scriptable.Item item)
        {
            return fuels.Contains(item);
        }

        public bool IsInsideReagents(Item.Scriptable.Item item)
        {
            return reagents.Contains(item);
        }
    }
}
