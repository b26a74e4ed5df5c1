/*
 * Keeps the LootProvider's wasLootProvided flag across save and load, so a chest that already gave
 * loot stays marked after it is reloaded.
 */
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.World.Entities.State
{
    public class LootProviderStateHolder : IComponentStateHolder
    {
        private Loot.LootProvider _lootProvider;
        private bool _wasLootProvided;

        public void Save(MonoBehaviour component)
        {
            _lootProvider = (Loot.LootProvider) component;
            _wasLootProvided = _lootProvider.wasLootProvided;
        }

        public void Load(MonoBehaviour component)
        {
            _lootProvider = (Loot.LootProvider) component;
            // A Load before any Save writes false.
            _lootProvider.wasLootProvided = _wasLootProvided;
        }
    }
}
