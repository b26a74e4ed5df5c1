/*
 * Keeps a chest's loot list on Save and hands it back through SetLoot on Load.
 */
using System.Collections.Generic;
using Dravirel.Items;
using Dravirel.Loot;
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.World.Entities.State
{
    public class ChestLootStateHolder : IComponentStateHolder
    {
        private List<ItemCollection> _items;
        private Loot.Loot _lootComponent;

        public void Save(MonoBehaviour component)
        {
            _lootComponent = (Loot.Loot) component;
            _items = _lootComponent.items;
        }

        public void Load(MonoBehaviour component)
        {
            _lootComponent = (Loot.Loot) component;
            // A Load before any Save passes a null list to SetLoot.
            _lootComponent.SetLoot(_items);
        }
    }
}
