/*
 * Drives a furnace panel by binding UIStack slots to the player's inventory and to the furnace
 * singleton's fuel, reagent and output stacks. Start gathers slot components from the children of
 * each grid and hooks right-click and split listeners. Update polls each frame for
 * PlayerInventory.Instance and Furnace.Instance; the frame the furnace is found, it binds the fuel
 * slot and reveals tiers up to furnace.currentTier, and on later frames it refreshes the slots
 * through Show and redraws the fuel bar. Right-clicks move stacks between inventory and furnace
 * depending on whether the item is in the fuels or reagents lists.
 */
using System.Collections.Generic;
using Dravirel.Inventory;
using Dravirel.Item.Scriptable;
using Dravirel.Tables;
using Dravirel.UI.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    public class UIController_Furnace : MonoBehaviour
    {
        // IN FUEL GROUP
        public UIStack fuel;

        public Image fuelBar;

        [Space(10f)]
        public Toggle furnaceToggle;

        public GameObject onGroup;

        public GameObject offGroup;

        // IN INVENTORY GROUP
        [Space(10f)]
        public GameObject itemGrid;

        /// <summary>
        /// Filled in Start from itemGrid's children in order; Show indexes it up to
        /// PlayerInventory.inventorySize, so the grid needs at least that many children.
        /// </summary>
        public List<UIStack> itemStacks = new List<UIStack>();

        // REAGENTS LOCKED OR NOT
        [Space(10f)]
        public List<GameObject> unlockedTierGrid = new List<GameObject>();

        /// <summary>
        /// lockedTierGrid[i - 1] covers unlockedTierGrid[i]; unlockedTierGrid[0] has no cover,
        /// since the tier loop starts at 1 and BuyTier uses tier - 1.
        /// </summary>
        public List<GameObject> lockedTierGrid = new List<GameObject>();

        /// <summary>
        /// Ordered by group, then by child within each group; Show binds reagentStacks[i] to
        /// furnace.reagents[i], including slots in groups still hidden.
        /// </summary>
        public List<UIStack> reagentStacks = new List<UIStack>();

        // OUTPUT GRID GROUP
        [Space(10f)]
        public GameObject outputGrid;

        public List<UIStack> outputStacks = new List<UIStack>();

        // LISTS
        public List<Item.Scriptable.Item> fuels = new List<Item.Scriptable.Item>();

        public List<Item.Scriptable.Item> reagents = new List<Item.Scriptable.Item>();

        // Script Reference
        PlayerInventory inventory;

        /// <summary>
        /// Found lazily in Update; every click handler dereferences it.
        /// </summary>
        Furnace furnace;

        void Start()
        {
            // item grid
            for (int i = 0; i < itemGrid.transform.childCount; i++)
            {
                itemStacks.Add(itemGrid.transform.GetChild(i).GetComponent<UIStack>());
                itemStacks[i].RightClicked.AddListener(ItemsRightClickBehaviour);
                itemStacks[i].OnActionOne.AddListener(SplitBehavior);
            }

            // all reagent grid
            foreach (GameObject groups in unlockedTierGrid)
            {
                for (int i = 0; i < groups.transform.childCount; i++)
                {
                    reagentStacks.Add(groups.transform.GetChild(i).GetComponent<UIStack>());
                    // Count - 1 is used because the list accumulates across groups, so i restarts
                    // at zero for each group and is not the list index.
                    reagentStacks[reagentStacks.Count - 1].RightClicked.AddListener(ReagentsRightClickBehaviour);
                }
            }

            // output grid
            for (int i = 0; i < outputGrid.transform.childCount; i++)
            {
                outputStacks.Add(outputGrid.transform.GetChild(i).GetComponent<UIStack>());
                // Output slots share the reagent handler, so right-clicking one sends its stack to
                // the player inventory.
                outputStacks[i].RightClicked.AddListener(ReagentsRightClickBehaviour);
            }

            furnaceToggle.onValueChanged.AddListener(ToggleState);
        }

        void Update()
        {
            // get player inventory instance
            if (inventory == null)
            {
                inventory = PlayerInventory.Instance;
            }

            if (furnace == null)
            {
                // get furnace instance
                furnace = Furnace.Instance;
                if (furnace == null)
                {
                    // Nothing is bound yet, so the next frame retries the lookup.
                    return;
                }
                fuel.item = furnace.fuel;
                fuel.RightClicked.AddListener(ReagentsRightClickBehaviour);
                for (int i = 1; i < unlockedTierGrid.Count; i++)
                {
                    // Example: currentTier 2 with four tier groups unlocks groups 1 and 2 and
                    // hides lockedTierGrid[0] and [1]; group 3 keeps its scene state.
                    if (i <= furnace.currentTier)
                    {
                        unlockedTierGrid[i].SetActive(true);
                        lockedTierGrid[i - 1].SetActive(false);
                    }
                }
            }
            else
            {
                // show Player Items
                Show();

                // calculate fuel fill amount
                float fuelAmount = fuel.item.amount / (float)ItemStack.maxStackSize;
                // The bar is a fraction of one full stack; a full stack fills it for coal but only
                // to one third otherwise.
                if (!furnace.isCoal)
                {
                    fuelAmount /= 3f;
                }
                fuelBar.fillAmount = fuelAmount;
            }
        }

        void Show()
        {
            // player inventory section
            if (inventory == null)
            {
                return;
            }
            // x is the next free display slot, so matching items are packed to the front: fuel at
            // inventory slot 0 and a reagent at slot 3 fill itemStacks[0] and [1], and the rest
            // are hidden.
            int x = 0;
            for (int i = 0; i < PlayerInventory.inventorySize; i++)
            {
                if (!(inventory.items[i].IsEmpty))
                {
                    if (fuels.Contains(inventory.items[i].instance.item) || reagents.Contains(inventory.items[i].instance.item))
                    {
                        itemStacks[x].gameObject.SetActive(true);
                        // The slot holds the inventory's own stack object, so the next Show picks
                        // up changes made through it.
                        itemStacks[x].item = inventory.items[i];
                        x += 1;
                    }
                }
            }
            for (; x < PlayerInventory.inventorySize; x++)
            {
                itemStacks[x].gameObject.SetActive(false);
            }

            // directly connect to furnace reagents
            for (int i = 0; i < reagentStacks.Count; i++)
            {
                reagentStacks[i].item = furnace.reagents[i].stack;
            }

            // directly connect to furnace output
            for (int i = 0; i < outputStacks.Count; i++)
            {
                outputStacks[i].item = furnace.output[i];
            }
        }




        // onClick events
        public void ItemsRightClickBehaviour(ItemStack item)
        {
            // check if item is not empty
            if (!item.IsEmpty)
            {
                // Reagents are checked first, so an item listed as both fuel and reagent goes to
                // the reagent slots.
                if (IsInsideReagents(item.instance.item))
                {
                    // right click adds stuff to furnace reagent slots
                    furnace.Add(item);
                }
                else if (IsInsideFuel(item.instance.item))
                {
                    // swaps fuel slot from player slot
                    inventory.Swap(furnace.fuel, item);
                }
            }
        }

        public void ReagentsRightClickBehaviour(ItemStack item)
        {
            // check if item is not empty
            if (!item.IsEmpty)
            {
                // right click adds stuff back to player inventory slots
                inventory.AddItem(item);
            }
        }

        /// <summary>
        /// Bound to each inventory slot's OnActionOne event; only reagents are passed to
        /// furnace.Split.
        /// </summary>
        public void SplitBehavior(ItemStack item)
        {
            // check if item is not empty; only reagents are dealt into the reagent slots
            if (!item.IsEmpty && IsInsideReagents(item.instance.item))
            {
                furnace.Split(item);
            }
        }

        public void BuyTier(int tier)
        {
            // The tier grids change only when the furnace accepts the purchase; tier must be at
            // least 1 to index lockedTierGrid.
            if (furnace.BuyTier(tier))
            {
                unlockedTierGrid[tier].SetActive(true);
                lockedTierGrid[tier - 1].SetActive(false);
            }
        }

        // toggle
        public void ToggleState(bool state)
        {
            // The furnace's own flag is set first, then the on and off groups are shown as exact
            // opposites.
            furnace.isOn = state;
            onGroup.SetActive(state);
            offGroup.SetActive(!state);
        }




        // general functions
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
