/*
 * Turns items placed in a grid of slots into green, blue or purple enchant items, chosen by each
 * item's tier. Awake collects the grid slots in child order, and Start finds the three output
 * slots and looks up the enchant items by ID. Put fills the grid from an incoming slot,
 * Disenchanting converts the grid into the outputs, and ResetItens hands everything back to the
 * inventory. Every stack here is capped at 99.
 */
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.Item.UI;
using Dravirel.Singletons;
using Rewired;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dravirel.Enchanting
{
    public class Disenchant : MonoBehaviour
    {
        public GameObject itemGrid, output;

        List<Slot> itemList = new List<Slot>();
        Slot green, blue, purple;
        ItemEntity greenItem, blueItem, purpleItem;
        Item.Inventory inventory;
        Player player;

        void Awake()
        {
            foreach (Transform child in itemGrid.transform)
                itemList.Add(child.GetComponent<Slot>());
        }

        void Start()
        {
            // The output slots are found by child position: the first is green, the second blue
            // and the third purple.
            green = output.transform.GetChild(0).GetComponent<Slot>();
            blue = output.transform.GetChild(1).GetComponent<Slot>();
            purple = output.transform.GetChild(2).GetComponent<Slot>();

            List<Item.Scriptable.Item> items = AccessUtility.MistsOfNoyah.itemDatabase.items;
            greenItem = new ItemEntity(items.FirstOrDefault(i => i.ID == "green-enchant"));
            blueItem = new ItemEntity(items.FirstOrDefault(i => i.ID == "blue-enchant"));
            purpleItem = new ItemEntity(items.FirstOrDefault(i => i.ID == "purple-enchant"));

            inventory = AccessUtility.inventory;
            player = ReInput.players.GetPlayer(0);
        }

        void Update()
        {
            // While the disenchant view is open, the MenuLeft button of the first Rewired player
            // switches to the enchant view.
            if (inventory.isDisenchant)
            {
                if (player.GetButtonDown("MenuLeft"))
                {
                    GoToEnchant();
                }
            }
        }

        public void GoToEnchant()
        {
            inventory.ResetOverlays();
            inventory.SetEnchant();
        }

        /// <summary>
        /// A grid item goes back to the inventory only when the inventory has room for its whole
        /// stack; otherwise it stays in the grid. The three output slots are then passed to
        /// inventory.Put.
        /// </summary>
        public void ResetItens()
        {
            foreach (Slot s in itemList)
            {
                if (s.item != null && !inventory.isFull(s.item.data, s.amount))
                {
                    inventory.Add(s.item, s.amount);
                    s.Clean();
                }
            }

            inventory.Put(green, true);
            inventory.Put(blue, true);
            inventory.Put(purple, true);
        }

        /// <summary>
        /// A stackable item first tops up partial stacks of the same ID that are below 99, spilling
        /// into the next one. Whatever remains goes into the first empty grid slot, and with no
        /// empty slot it stays in the source slot. Example: 20 units put onto a stack of 90 fill it
        /// to 99 and leave 11 to place.
        /// </summary>
        public void Put(Slot slot)
        {
            List<Slot> stacks = itemList.FindAll(s => s.item != null && s.item.data.ID == slot.item.data.ID && s.amount < 99);
            if (slot.item.data.stackable && stacks.Count != 0)
            {
                for (int l = 0; l < stacks.Count; l++)
                {
                    if (stacks[l].amount + slot.amount <= 99)
                    {
                        stacks[l].amount += slot.amount;
                        slot.Clean();
                        return;
                    }
                    else
                    {
                        int op = Mathf.Abs(stacks[l].amount - 99);
                        stacks[l].amount = 99;
                        slot.amount -= op;
                        if (slot.amount == 0)
                        {
                            slot.Clean();
                            return;
                        }
                    }
                }
            }

            stacks = itemList.FindAll(s => s.item == null);
            if (stacks.Count == 0)
                return;

            Slot firstSlot = stacks[0];
            firstSlot.Assign(slot);
            slot.Clean();
        }

        public void Disenchanting()
        {
            foreach (Slot s in itemList)
            {
                if (s.item != null)
                {
                    // Each unit yields 1 + 2 × its offset within the tier band, so tiers 1, 2 and
                    // 3 give 1, 3 and 5 green. Tiers 4–6 give blue and tiers 7 and up give purple
                    // by the same rule. Example: four tier-3 items give 20 green. A slot whose
                    // yield would push its output past 99 is left as it is.
                    int tier = s.item.data.tier;
                    if (tier <= 3)
                    {
                        if (PutInGreen((1 + (2 * (tier - 1))) * s.amount))
                        {
                            s.Clean();
                        }
                    }
                    else if (tier <= 6)
                    {
                        if (PutInBlue((1 + (2 * (tier - 4))) * s.amount))
                        {
                            s.Clean();
                        }
                    }
                    else
                    {
                        if (PutInPurple((1 + (2 * (tier - 7))) * s.amount))
                        {
                            s.Clean();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds only if the output stays at or under 99. An empty output slot is assigned the
        /// enchant item, and an occupied one just grows.
        /// </summary>
        public bool PutInGreen(int amount)
        {
            if (green.amount + amount > 99)
                return false;
            if (green.item == null) //Just assigns
                green.Assign(greenItem, amount);
            else
                green.amount += amount;
            return true;
        }

        public bool PutInBlue(int amount)
        {

            if (blue.amount + amount > 99)
                return false;
            if (blue.item == null) //Just assigns
                blue.Assign(blueItem, amount);
            else
                blue.amount += amount;
            return true;
        }

        public bool PutInPurple(int amount)
        {

            if (purple.amount + amount > 99)
                return false;
            if (purple.item == null) //Just assigns
                purple.Assign(purpleItem, amount);
            else
                purple.amount += amount;
            return true;
        }
    }
}
