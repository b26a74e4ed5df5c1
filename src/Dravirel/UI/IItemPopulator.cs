/*
 * Declares filling UI item slots from a list of item collections.
 */
using Dravirel.Items;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.UI
{
    public interface IItemPopulator
    {
        void PopulateItemsOnUI(List<ItemCollection> items, List<ItemSlot> slots);
    }
}
