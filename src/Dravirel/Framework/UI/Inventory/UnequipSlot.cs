/*
 * Unequips an item by unloading its slot, then reloading the manipulator's inventory so it shows
 * the change.
 */
using Dravirel.UI;
using UnityEngine;

namespace Dravirel.Framework.UI.Inventory
{
    class UnequipSlot : MonoBehaviour
    {
        public ItemSlot itemSlot;
        public Dravirel.Inventory.InventoryManipulator inventoryManipulator;

        void Unequip()
        {
            itemSlot.UnloadItem(false);
            inventoryManipulator.inventory.Load();
        }

    }
}
