/*
 * Wraps a serialized list of LootInfo in a SimpleLootSelector and returns that selector's choice.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Dravirel.Items;
using Dravirel.Loot;
using UnityEngine;
using Expression = System.Linq.Expressions.Expression;

namespace Project.Framework.Fishing {
    public class FishingLootProvider : MonoBehaviour {

        public List<LootInfo> loots = new List<LootInfo>();
        private ILootSelector _lootSelector;
        private ILoot _loot;

        private void Awake() {
            _lootSelector = new SimpleLootSelector(loots, 99);
        }

        void Start() {
        }

        public List<ItemCollection> Provide() {

            // A new selector is built on every call, so changes made to loots after Awake are
            // picked up.
            _lootSelector = new SimpleLootSelector(loots, 99);
            return _lootSelector.SelectLoot();
        }


    }
}
