/*
 * Runs a crafting table panel with fuel, tiered input slots and output slots. Start wires click
 * handlers on the mirrored inventory, input, output and fuel slots, and starts one fuel coroutine
 * plus one consumption coroutine per input slot. While the table is on, each input coroutine takes
 * one unit, waits the recipe time and queues the recipe output in outputStream. Each frame Update
 * moves queued outputs into output slots and redraws the panel. Input slots from index currentTier
 * × stackPerTier on are locked, and BuyTier raises currentTier for a price.
 */
using MEC;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.UI.Inventory;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;



namespace Dravirel.UI.Controllers
{
    public class UIController_Table : MonoBehaviour
    {
        [Header("Table")]
        public string name;

        public List<UIStack> itemStacks = new List<UIStack>();
        public List<UIStack> inputStacks = new List<UIStack>();
        public List<Image> inputProgressBar = new List<Image>();
        public List<UIStack> outputStacks = new List<UIStack>();
        public List<Button> lockedTierButton = new List<Button>();

        public UIStack fuel;
        public Image fuelBar;

        public Button furnaceToggle;
        public GameObject onGroup;
        public GameObject offGroup;

        /// <summary>
        /// Only inventory items found in these two lists are shown in the item grid and acted on by
        /// the right-click and split handlers; reagents go to input slots, fuels to the fuel slot.
        /// </summary>
        public List<Item.Scriptable.Item> fuels = new List<Item.Scriptable.Item>();
        public List<Item.Scriptable.Item> reagents = new List<Item.Scriptable.Item>();

        /// <summary>
        /// Searched for the first recipe whose single input matches an input slot's item.
        /// </summary>
        public Project.Framework.Crafting.GlobalRecipeDatabase recipes;

        /// <summary>
        /// Seconds that one fuel unit keeps the table running.
        /// </summary>
        public float fuelDuration;

        /// <summary>
        /// Finished outputs waiting for room; an entry stays queued until GetOutputSlot finds a
        /// slot for it.
        /// </summary>
        private List<Item.Scriptable.Item> outputStream = new List<Item.Scriptable.Item>();

        private bool isOn;

        private bool InFilter(Item.Scriptable.Item item) => IsInsideFuel(item) || IsInsideReagents(item);

        /// <summary>
        /// Unlocked tier count; with stackPerTier 5, tier 3 unlocks input indices 0 through 14.
        /// </summary>
        public int currentTier = 1;
        public int stackPerTier = 5;

        private void Start()
        {
            foreach (var stack in itemStacks)
            {
                stack.RightClicked.AddListener(ItemsRightClickBehaviour);
                stack.OnActionOne.AddListener(SplitBehavior);
            }
            foreach (var stack in inputStacks)
            {
                stack.RightClicked.AddListener(ReagentsRightClickBehaviour);
                // Each input slot gets its own endless coroutine, so several slots process at
                // once, each on its own recipe timer.
                Timing.RunCoroutine(InputConsumption(stack));
            }
            foreach (var stack in outputStacks)
            {
                stack.RightClicked.AddListener(ReagentsRightClickBehaviour);
            }
            fuel.RightClicked.AddListener(ReagentsRightClickBehaviour);
            Timing.RunCoroutine(FuelConsumption());

            // Buttons for tiers already unlocked are hidden here; Show repeats this every frame so
            // later purchases are reflected.
            for (int i = 0; i < currentTier - 1; i++)
            {
                lockedTierButton[i].gameObject.SetActive(false);
                lockedTierButton[i].onClick.AddListener(() =>
                {
                    BuyTier(i + 2);
                });
            }

            furnaceToggle.onClick.AddListener(ToggleTable);
        }

        /// <summary>
        /// Switching on needs at least one unit in the fuel slot; switching off always succeeds.
        /// </summary>
        private void ToggleTable()
        {
            if (isOn)
            {
                isOn = false;
            }
            else
            {

                if (!fuel.item.IsEmpty)
                {
                    isOn = true;
                }
                else
                {
                    isOn = false;
                }

            }
        }

        private void Update()
        {
            Output();
            Show();

        }

        public void Output()
        {
            // The index only advances when an entry cannot be placed, because RemoveAt shifts the
            // next entry into position i; unplaceable items stay queued for the next frame.
            for (int i = 0; i < outputStream.Count;)
            {
                var outStack = GetOutputSlot(outputStream[i]);
                if(outStack != null)
                {
                    // An empty slot gets a fresh instance of the output item with amount 1; a
                    // partly filled slot of the same item is raised by one.
                    if (outStack.item.amount < 1)
                    {
                        outStack.item.Put(new ItemInstance(outputStream[i]), 1);
                    }
                    else
                    {
                        outStack.item.amount++;
                    }
                    outputStream.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }


        private void Show()
        {

            if (PlayerInventory.Instance == null) return;

            int index = 0;

            // The bar is the fraction of a full stack, so a half-full fuel stack gives 0.5.
            fuelBar.fillAmount = (float)fuel.item.amount / (float)ItemStack.maxStackSize;

            onGroup.SetActive(isOn);
            offGroup.SetActive(!isOn);

            // Only inventory items in the fuel or reagent lists are shown, packed from index 0, so
            // an itemStacks index need not equal the inventory index; the rest are hidden, which
            // needs itemStacks to hold at least PlayerInventory.inventorySize entries.
            for (int i = 0; i < PlayerInventory.inventorySize; i++)
            {
                if (!PlayerInventory.Instance.items[i].IsEmpty)
                {
                    if (InFilter(PlayerInventory.Instance.items[i].instance.item))
                    {
                        itemStacks[index].gameObject.SetActive(true);
                        itemStacks[index].item = PlayerInventory.Instance.items[i];
                        index++;
                    }
                }
            }
            for (; index < PlayerInventory.inventorySize; index++)
            {
                itemStacks[index].gameObject.SetActive(false);
            }

            // All lock buttons are shown, then the first currentTier - 1 are hidden; with
            // currentTier 3, buttons 0 and 1 are hidden.
            for (int i = 0; i < lockedTierButton.Count; i++)
            {
                lockedTierButton[i].gameObject.SetActive(true);
            }
            for (int i = 0; i < currentTier - 1; i++)
            {
                lockedTierButton[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// One fuel unit is removed at the start of each burn period, before the wait, and the
        /// table switches off only after the period in which the stack ran out. With 5 units and
        /// fuelDuration 10, units go at 0, 10, 20, 30 and 40 seconds and the table turns off at
        /// about 50.
        /// </summary>
        public IEnumerator<float> FuelConsumption()
        {
            while (true)
            {
                if (isOn)
                {
                    fuel.item.Remove(1);
                    yield return Timing.WaitForSeconds(fuelDuration);
                    if (fuel.item.IsEmpty)
                    {
                        isOn = false;
                    }
                }
                yield return 0;
            }
        }

        public IEnumerator<float> InputConsumption(UIStack stack)
        {
            while (true)
            {
                if (isOn)
                {
                    // Empty slots and items with no matching recipe are checked again on the next
                    // frame.
                    if (stack.item.IsEmpty)
                    {
                        yield return 0;
                        continue;
                    }
                    
                    // Only recipes with exactly one input are considered, matched by item ID; the
                    // first match in the database wins.
                    var recipe = recipes.recipes.FirstOrDefault(r => r != null && r.input != null && r.input.Count == 1 && r.input[0].item.ID.Equals(stack.item.instance.item.ID));
                    if (recipe == null)
                    {
                        yield return 0;
                        continue;
                    }
                    stack.item.Remove(1);
                    // The unit is taken before the wait, and the output is queued after it even if
                    // the table was switched off in the meantime.
                    yield return Timing.WaitForSeconds(recipe.time);
                    outputStream.Add(recipe.output.item);
                }
                yield return 0;
            }
        }

        /// <summary>
        /// A reagent moves from the inventory into the input slots; a fuel item is swapped with
        /// whatever sits in the fuel slot; items in neither list are ignored.
        /// </summary>
        public void ItemsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                if (IsInsideReagents(item.instance.item))
                {
                    AddToInput(item);
                }
                else if (IsInsideFuel(item.instance.item))
                {
                    PlayerInventory.Instance.Swap(fuel.item, item);
                }
            }
        }

        /// <summary>
        /// Stackable items are spread over input slots by AddById; whatever does not fit stays in
        /// the inventory stack, and a source that fits completely is cleared.
        /// </summary>
        public void AddToInput(ItemStack from)
        {
            if (from.instance.item.stackable)
            {
                int leftOvers = AddById(from.instance.item.ID, from.amount);
                if (leftOvers <= 0) from.Clear();
                else from.amount = leftOvers;
                return;
            }
            
            UIStack slot = GetInputSlot(from.instance.item);
            if (slot != null) PlayerInventory.Instance.Swap(slot.item, from);
        }

        public int AddById(string id, int amount = 1)
        {
            // If the database has no item with this ID, the full amount comes back as leftover.
            Item.Scriptable.Item item = PlayerInventory.Instance.GetItemInDatabase(id);
            if (item != null)
            {
                int i = 0;
                // Each pass fills one slot from GetInputSlot and returns the rest once no slot is
                // left within the unlocked tiers. If a full stack held 20, a slot with 15 and an
                // amount of 12 takes 5, leaving 7 for the next slot.
                while (amount > 0)
                {
                    UIStack slot = GetInputSlot(item);
                    if (slot == null)
                    {
                        return amount;
                    }

                    if (amount + slot.item.amount > ItemStack.maxStackSize)
                    {
                        amount -= ItemStack.maxStackSize - slot.item.amount;
                        slot.item.Put(new ItemInstance(item), ItemStack.maxStackSize);
                    }
                    else
                    {
                        slot.item.Put(new ItemInstance(item), slot.item.amount + amount);
                        amount = 0;
                    }
                    i++;
                }
            }
            return amount;
        }



        /// <summary>
        /// A partly filled slot of the same item inside the unlocked tiers is preferred. With tier
        /// 2 and 5 per tier, only indices 0 through 9 count. The empty-slot fallback is held to
        /// the same tier limit.
        /// </summary>
        public UIStack GetInputSlot(Item.Scriptable.Item item)
        {
            if (item != null && item.stackable)
            {
                UIStack stack = inputStacks.FirstOrDefault(s => !s.item.IsEmpty && !s.item.IsFull && inputStacks.IndexOf(s) <= this.currentTier * stackPerTier - 1 && s.item.instance.item.ID.Equals(item.ID));
                if (stack != null)
                {
                    return stack;
                }
                else
                {
                    return inputStacks.FirstOrDefault(s => s.item.IsEmpty && inputStacks.IndexOf(s) <= this.currentTier * stackPerTier - 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike input slots, output slots have no tier limit. Stackable items prefer a partly
        /// filled slot of the same ID, then an empty one; non-stackable items take only an empty
        /// slot; null gives null.
        /// </summary>
        public UIStack GetOutputSlot(Item.Scriptable.Item item)
        {
            if (item != null && item.stackable)
            {
                UIStack stack = outputStacks.FirstOrDefault(s => !s.item.IsEmpty && !s.item.IsFull && s.item.instance.item.ID.Equals(item.ID));
                if ( stack != null)
                {
                    return stack;
                }
                else
                {
                    return outputStacks.FirstOrDefault(s => s.item.IsEmpty);
                }
            }
            else if (item != null)
            {
                return outputStacks.FirstOrDefault(s => s.item.IsEmpty);
            }
            return null;
        }

        public List<UIStack> GetAllFreeInputSlots(ItemStack item)
        {
            // Slots that are not full, lie within the unlocked tiers and are either empty or
            // already hold the same item ID.
            return inputStacks.FindAll(s => !s.item.IsFull && inputStacks.IndexOf(s) <= this.currentTier * stackPerTier - 1 && (s.item.IsEmpty || s.item.instance.item.ID.Equals(item.instance.item.ID)));
        }

        /// <summary>
        /// Used for input, output and fuel slots: a non-empty stack is handed back to the player
        /// inventory through AddItem.
        /// </summary>
        public void ReagentsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                PlayerInventory.Instance.AddItem(item);
            }
        }

        public void SplitBehavior(ItemStack item)
        {
            // Only reagents are dealt into the input slots; fuel goes by the right click alone.
            if (!item.IsEmpty && IsInsideReagents(item.instance.item))
            {
                Split(item);
            }
        }

        /// <summary>
        /// The price grows by 20000 per tier already owned: 10000 at tier 1, 30000 at tier 2, 50000
        /// at tier 3. Without enough money nothing changes.
        /// </summary>
        public void BuyTier(int tier)
        {
            if (Wallet.Instance.money >= (currentTier - 1) * 20000 + 10000)
            {
                Wallet.Instance.RemoveMoney((currentTier - 1) * 20000 + 10000);
                this.currentTier++;
            }
        }

        public void Split(ItemStack item)
        {
            // The candidate list is taken once before dealing; slots that fill up during the loop
            // are skipped by the IsFull check.
            List<UIStack> unfullStacks = GetAllFreeInputSlots(item);
            // Units are dealt one at a time to the least filled slot, the earliest on ties, so 3
            // units over two empty slots end as 2 and 1. Dealing stops when the source is empty or
            // no candidate has room.
            while (!item.IsEmpty)
            {
                int min = 100;
                int stackIndexToPut = -1;

                for (int i = 0; i < unfullStacks.Count; i++)
                {
                    if (unfullStacks[i].item.amount < min && !unfullStacks[i].item.IsFull)
                    {
                        min = unfullStacks[i].item.amount;
                        stackIndexToPut = i;
                    }
                }

                if (stackIndexToPut < 0) return;

                if (unfullStacks[stackIndexToPut].item.IsEmpty)
                {
                    // An empty slot gets a new instance keeping the source's item and rarity.
                    unfullStacks[stackIndexToPut].item.Put(new ItemInstance(item.instance.item, item.instance.rarity), 1);
                }
                else
                {
                    unfullStacks[stackIndexToPut].item.amount++;
                }

                item.amount--;
                if (item.amount <= 0) item.Clear();
            }
        }

        /// <summary>
        /// Membership uses List.Contains on the serialized fuel and reagent lists.
        /// </summary>
        public bool IsInsideFuel(Item.Scriptable.Item item) => fuels.Contains(item);
        public bool IsInsideReagents(Item.Scriptable.Item item) => reagents.Contains(item);

    }
}
