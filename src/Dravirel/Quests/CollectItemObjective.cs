/*
 * Tracks progress toward holding a target number of one item by adding up matching stack amounts
 * across all inventory slots. Check starts a scan coroutine only when none is running, so repeated
 * calls never stack scans, and the scan visits one slot per frame before writing the clamped
 * total. Finished is computed from whatever count the last completed scan left, so it trails the
 * scan just started. Conclude and Cancel both freeze the objective by making Check return early.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.Item.UI;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.Quests
{
    public class CollectItemObjective : IObjective
    {
        public string Title { get; set; }
        public bool Finished { get; set; } 
        public Item.Scriptable.Item item;
        public int currentItems;
        public int itemsToGet;
        /// <summary>
        /// Keeps a second scan from starting while one is still yielding through the slots.
        /// </summary>
        bool routineIsRunning;
        bool concluded;
        public CollectItemObjective(Item.Scriptable.Item item, int itemsToGet)
        {
            this.item = item;
            this.itemsToGet = itemsToGet;
        }

        public void Check()
        {
            if(concluded) return;
            if(!routineIsRunning)
            {
                routineIsRunning = true;
                AccessUtility.MistsOfNoyah.StartCoroutine(CheckInventoryRoutine());
            }

            // Equality is enough because currentItems is clamped to itemsToGet; for example, 7
            // found with itemsToGet 5 stores 5, so Finished becomes true.
            Finished = currentItems == itemsToGet;
        }

        public IEnumerator CheckInventoryRoutine() {
            int amountFounded = 0;

            for (int i = 0; i < AccessUtility.inventory.slots.Count; i++)
            {

                Slot slot = AccessUtility.inventory.slots[i];

                if(slot != null)
                {
                        if(slot.item != null && slot.item.data != null)
                        {
                            if(slot.item.data.ID.Equals(item.ID))
                            {
                                amountFounded += slot.amount;
                            }
                        }
                }

                // Yields once per slot, so one scan of a 20-slot inventory takes 20 frames.
                yield return null;
            }

            // The clamp keeps surplus items from pushing the shown status past the goal.
            currentItems = Mathf.Clamp(amountFounded, 0, itemsToGet);
            routineIsRunning = false;
        }

        public void Conclude()
        {
            concluded = true;
        }

        public void Cancel()
        {
            concluded = true;
            Finished = false;
        }

        public string ToString()
        {
            string str = " ";
            str += "Objetivo: " + Title + "\n";
            str += string.Format("Status: {0}/{1}\n", currentItems, itemsToGet);
            str += string.Format("Finalizado: {0}\n", Finished);
            return str;
        }

        public string StatsToString()
        {
            return string.Format("{0}/{1}", currentItems, itemsToGet);
        }
    }
}
