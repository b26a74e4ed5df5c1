/*
 * An item stack (an amount and an item) that can also remember which loot list and index hold it,
 * so it can later empty that slot itself. SetLootInfo must run before UnloadFromLoot, because it
 * sets both the loot and the empty-item factory that the unload uses.
 */
using System;
using Project.Framework.Items;
using Dravirel.Framework.UI;
using Dravirel.Loot;
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Items
{
    [Serializable]
    public class ItemCollection {

        public int amount;
        public Dravirel.Scriptable.Item item;

        public Dravirel.Loot.Loot loot;
        public int indexOnLoot;


        private EmptyItemFactory _emptyItemFactory;

        public ItemCollection()
        {
        }

        public ItemCollection(Dravirel.Scriptable.Item item)
        {
            this.item = item;
        }

        public ItemCollection(int amount, Dravirel.Scriptable.Item item)
        {
            this.amount = amount;
            this.item = item;
        }

        public ItemCollection UnloadFromLoot()
        {

            ItemCollection returnedItemCollection = this;

            

            // The slot is replaced with an empty item rather than removed, so the other stacks
            // keep their stored indices. For example, after SetLootInfo(loot, 2) only items[2]
            // changes.
            loot.items[indexOnLoot] = _emptyItemFactory.Create();
            
            return returnedItemCollection;
        }

        public void SetLootInfo(Loot.Loot loot, int indexOnLoot)
        {
            this.loot = loot;
            this.indexOnLoot = indexOnLoot;
            this._emptyItemFactory = new EmptyItemFactory(this.loot);
        }
    }
}
