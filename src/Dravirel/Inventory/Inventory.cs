/*
 * Holds the list of item collections and appends new ones to its end; InventoryManipulator.AddItem
 * decides how amounts are split into these collections.
 */
using System.Collections.Generic;
using Dravirel.Items;
using Dravirel.Scriptable;
using Dravirel.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.Inventory
{
    public class Inventory : MonoBehaviour
    {
        public List<ItemCollection> items = new List<ItemCollection>();

        public ItemGridItemSlotProvider slotProvider;

        private SimpleItemPopulator _itemPopulator;

        public void Awake()
        {
            // Pre-sizes the list; Capacity does not cap it, so Add keeps growing the list past 50.
            items.Capacity = 50;
            _itemPopulator = new SimpleItemPopulator();
        }

        public void Add(ItemCollection item)
        {
            items.Add(item);
        }

        public void Load()
        {
            
        }
    }
}
