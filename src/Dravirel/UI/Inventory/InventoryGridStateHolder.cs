/*
 * Extends the grid's selection handling so that selecting a slot also fills the item descriptor
 * panel with that slot's item.
 */
using UnityEngine;

namespace Dravirel.UI.Inventory
{
    public class InventoryGridStateHolder : ItemGridStateHolder
    {
        public ItemDescriptor descriptor;

        public override void SetAsSelected(GameObject slot)
        {
            base.SetAsSelected(slot);

            // base.SetAsSelected runs first even for a null or non-slot object, and only after
            // that is the descriptor skipped.
            if (slot == null)
            {
                return;
            }

            ItemSlot slotComponent = slot.GetComponent<ItemSlot>();

            if (slotComponent == null)
            {
                return;
            }

            descriptor.Load(slotComponent.item);
        }
    }
}
