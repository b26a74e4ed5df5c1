/*
 * Sums the amount of every collection whose item is the given asset, so split stacks of one item
 * add up; an empty list gives 0.
 */
using System.Collections.Generic;
using Dravirel.Items;
using Dravirel.Scriptable;

namespace Dravirel.Inventory
{
    public class InventoryItemCounter : IItemCounter
    {
        public int Count(Scriptable.Item item, List<ItemCollection> collection)
        {
            int count = 0;

            collection.ForEach((i) => 
            {
                if (i.item == item)
                    count += i.amount;
            });

            return count;
        }
    }
}
