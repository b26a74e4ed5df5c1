/*
 * Data that InventoryState saves for each world: grid and accessory slots in order, the head,
 * chest and weapon slots, and the wallet's money.
 */
using System.Collections.Generic;
using Dravirel.Item;

namespace Dravirel.UI.Inventory
{
    public class InventorySave
    {
        public List<ItemEntityState> inventory;
        public ItemEntityState head;
        public ItemEntityState chest;
        public ItemEntityState weapon;
        public List<ItemEntityState> accessories;
        public int money;
    }
}
