/*
 * Loads items into UI slots by position: item i goes into slot i, and items past the last slot are
 * left out.
 */
using Dravirel.Items;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.UI
{
    public class SimpleItemPopulator : IItemPopulator
    {

        public void PopulateItemsOnUI(List<ItemCollection> items, List<ItemSlot> slots)
        {
            for(int i = 0; i < items.Count; i++)
            {
                // With 3 slots and 5 items, items 3 and 4 fail this check. Slots past the item
                // count keep whatever they held.
                if (ThereIsOpenSlots(i, slots.Count))
                {
                    slots[i].LoadItem(items[i]);
                }
            }
        }

        private bool ThereIsOpenSlots(int index, int slotCount)
        {
            return (index < slotCount);
        }
    }
}
