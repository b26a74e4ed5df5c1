/*
 * Implements IItemFactory with a Create that builds a new ItemCollection of amount 1 whose item is
 * null, so the result holds no actual item.
 */
using Dravirel.Item.Scriptable;
using Dravirel.Items;
using Dravirel.Loot;
using UnityEngine;

namespace Project.Framework.Items
{
    public class EmptyItemFactory : IItemFactory
    {
        Loot _loot;

        public EmptyItemFactory(Loot loot)
        {
            _loot = loot;    
        }

        public ItemCollection Create()
        {
            ItemCollection item = new ItemCollection();
            item.amount = 1;
            item.item = null;
            return item;
        }

    }
}
