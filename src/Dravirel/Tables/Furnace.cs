/*
 * Runs a fuel-driven processing table with 25 reagent slots and seven output stacks. Five reagent
 * slots are unlocked per owned tier. One coroutine burns fuel and sets isBurning, and one
 * coroutine per reagent slot queues a unit every four seconds while the table is on and burning.
 * Another coroutine drains that queue one unit per frame, turning each unit into the output of the
 * first matching recipe. BuyTier charges the wallet and unlocks the next five slots.
 */
using MEC;
using Project.Framework.Crafting;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dravirel.Tables
{
    public class Furnace : MonoBehaviour
    {
        public static Furnace Instance;
        public GlobalRecipeDatabase recipes;
        public float fuelDuration;
        public bool isOn;
        public bool isBurning;

        [Space(10f)]
        public int[] tierPrices;
        [Space(10f)]
        public int currentTier;

        [HideInInspector]
        public bool isCoal => !fuel.IsEmpty && fuel.instance.item.ID.Equals("coal");

        public ItemStack fuel = new ItemStack();

        public List<Furnace_Slot> reagents = new List<Furnace_Slot>();
        public List<ItemStack> output = new List<ItemStack>();
        List<ItemStack> outputStream = new List<ItemStack>();

        Wallet wallet;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            InitializeFurnace();

            Timing.RunCoroutine(FuelConsumption());
            Timing.RunCoroutine(OutputInsertion());
        }

        void Update()
        {
            if(wallet == null)
            {
                wallet = Wallet.Instance;
            }
        }

        public void InitializeFurnace()
        {
            // Each slot's coroutine holds that slot's ItemStack object, so consumption follows the
            // slot only while the slot keeps the same stack instance.
            for(int i = 0; i < 25; i++)
            {
                reagents.Add(new Furnace_Slot());
                Timing.RunCoroutine(ReagentConsumption(reagents[i].stack));
            }
            // Tier 0 unlocks slots 0–4, and tier 2 unlocks slots 0–14.
            for(int i = 0; i < (currentTier * 5) + 5; i++)
            {
                reagents[i].locked = false;
            }
            for(int i = 0; i < 7; i++)
            {
                output.Add(new ItemStack());
            }
        }

        public void Add(ItemStack stack)
        {
            // Repeats until the stack is empty or no slot accepts it, each time passing the chosen
            // slot's stack and the incoming stack to the player inventory's Swap.
            while (!stack.IsEmpty)
            {
                Furnace_Slot slot = GetReagentSlot(stack);
                if (slot == null)
                    return;

                PlayerInventory.Instance.Swap(slot.stack, stack);
            }
        }

        public void Output(ItemStack stack)
        {
            Item.Scriptable.Item item = stack.instance.item;

            // Takes the first recipe whose inputs include the item; an item matching no recipe
            // gives a null recipe here and makes nothing.
            Recipe recipe = recipes.recipes.FirstOrDefault(r => r.input.FirstOrDefault(i => i.item.ID.Equals(item.ID))?.item != null);
            if (recipe == null)
                return;
            // When no output stack can take the result, nothing is added for this unit.
            ItemStack outputStack = GetOutputSlot(recipe.output.item);
            if(outputStack != null)
            {
                if(outputStack.IsEmpty)
                {
                    outputStack.Put(new ItemInstance(recipe.output.item, Rarity.Common), recipe.output.amount);
                }
                else
                {
                    outputStack.amount += recipe.output.amount;
                }
            }
        }

        public void Split(ItemStack item)
        {
            // The candidate list is built once, and slots that fill up along the way drop out
            // through the IsFull test.
            List<Furnace_Slot> stacks = GetAllReagentSlots(item);
            
            while(!item.IsEmpty)
            {
                // Starting from 100, each unit goes to the least-filled non-full candidate, and
                // ties go to the lowest index. Example: with candidates holding 3, 0 and 3 units,
                // the empty one receives units until it reaches 3. The loop stops, leaving the
                // rest in item, once no candidate remains.
                int currentAmount = 100;
                int stackId = -1;
                for(int i = 0; i < stacks.Count; i++)
                {
                    if(stacks[i].stack.amount < currentAmount && !stacks[i].stack.IsFull)
                    {
                        currentAmount = stacks[i].stack.amount;
                        stackId = i;
                    }
                }

                if(stackId < 0)
                {
                    return;
                }
                
                if(stacks[stackId].stack.IsEmpty)
                {
                    stacks[stackId].stack.Put(new ItemInstance(item.instance.item, item.instance.rarity), 1);
                }
                else
                {
                    stacks[stackId].stack.amount++;
                }

                item.amount--;
                if(item.amount <= 0)
                {
                    item.Clear();
                }
            }
        }

        /// <summary>
        /// A stackable item goes first to an unlocked, non-full slot that already holds the same
        /// ID; otherwise it goes to the first empty unlocked slot. Returns null when neither
        /// exists.
        /// </summary>
        public Furnace_Slot GetReagentSlot(ItemStack stack)
        {
            Furnace_Slot slot = null;
            Item.Scriptable.Item item = stack.instance.item;

            //Stackables
            if (item != null && item.stackable) {
                slot = reagents.FirstOrDefault(s => !s.stack.IsEmpty && !s.stack.IsFull && !s.locked && s.stack.instance.item.ID.Equals(item.ID));
                if (slot != null) {
                    return slot;
                }
            }

            //NOT Stackables
            slot = reagents.FirstOrDefault(s => s.stack.IsEmpty && !s.locked);
            return slot;
        }

        public List<Furnace_Slot> GetAllReagentSlots(ItemStack item)
        {
            return reagents.FindAll(s => !s.locked && !s.stack.IsFull && (s.stack.IsEmpty || s.stack.instance.item.ID.Equals(item.instance.item.ID)));
        }

        public ItemStack GetOutputSlot(Item.Scriptable.Item item)
        {
            //Stackables
            if (item != null && item.stackable)
            {
                ItemStack slot = output.FirstOrDefault(s => !s.IsEmpty && !s.IsFull && s.instance.item.ID.Equals(item.ID));
                if (slot != null)
                {
                    return slot;
                }
            }

            return output.FirstOrDefault(s => s.IsEmpty);
        }

        /// <summary>
        /// Removes one fuel unit, then waits fuelDuration, or three times as long when the
        /// remaining fuel is coal. isBurning stays true through the wait and goes back to false
        /// once fuel runs out or the table is switched off.
        /// </summary>
        public IEnumerator<float> FuelConsumption()
        {
            while(true)
            {
                isBurning = false;
                while (!fuel.IsEmpty && isOn)
                {
                    fuel.Remove(1);
                    isBurning = true;
                    if (isCoal)
                        yield return Timing.WaitForSeconds(fuelDuration * 3);
                    else
                        yield return Timing.WaitForSeconds(fuelDuration);
                }
                yield return 0;
            }
        }

        public IEnumerator<float> ReagentConsumption(ItemStack item)
        {
            while(true)
            {
                // Queues each unit as a one-unit stack that shares the slot's item instance, with
                // four seconds between units.
                while (!item.IsEmpty && isOn && isBurning)
                {
                    outputStream.Add(new ItemStack { instance = item.instance, amount = 1 }); // the last unit's Remove clears item
                    item.Remove(1);
                    yield return Timing.WaitForSeconds(4);
                }
                yield return 0;
            }
        }

        public IEnumerator<float> OutputInsertion()
        {
            while(true)
            {
                // Queued units are handled first in, first out, at most one per frame.
                if(outputStream.Count > 0)
                {
                    Output(outputStream[0]);
                    outputStream.RemoveAt(0);
                }
                yield return 0;
            }
        }

        public bool BuyTier(int tier)
        {
            // Needs wallet, which Update picks up from Wallet.Instance once it exists. The charge
            // happens only when money is greater than the price. Tier n unlocks slots 5n to 5n+4,
            // so tier 4 opens slots 20–24, the last of the 25.
            if (wallet.money > tierPrices[tier])
                wallet.RemoveMoney(tierPrices[tier]);
            else
                return false;
            int firstSlot = tier * 5;
            for (int i = firstSlot; i < firstSlot + 5; i++)
            {
                reagents[i].locked = false;
            }
            this.currentTier = tier;
            return true;
        }
    }

    [Serializable]
    public class Furnace_Slot
    {
        public ItemStack stack = new ItemStack();
        /// <summary>
        /// New slots start locked until InitializeFurnace or BuyTier unlocks them.
        /// </summary>
        public bool locked = true;
    }
}
