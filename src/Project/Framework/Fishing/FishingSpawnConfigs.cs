/*
 * Asset that picks one fishing result from its loot list for the current time of day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Expression = System.Linq.Expressions.Expression;

namespace Project.Framework.Fishing {

    [CreateAssetMenu(fileName = "new FishSpawn", menuName = "Fishing spawn config", order = 0)]
    public class FishingSpawnConfigs : ScriptableObject {

        public List<Dravirel.Item.LootConfig> loot = new List<Dravirel.Item.LootConfig>();
        public Dravirel.Item.LootResult SelectOne() {
            var availableLoot = new List<Dravirel.Item.LootConfig>();

            var timeCounter = Dravirel.Singletons.AccessUtility.timeCounter;
            // Everytime entries are eligible by day and by night, and Day or Night entries only in
            // their own period; an empty result makes the index lookup below throw.
            if(timeCounter.isDay) {
                availableLoot = loot.Where(l => l.time == Dravirel.Item.LootTime.Everytime || l.time == Dravirel.Item.LootTime.Day).ToList();
            } else {
                availableLoot = loot.Where(l => l.time == Dravirel.Item.LootTime.Everytime || l.time == Dravirel.Item.LootTime.Night).ToList();
            }

            var index = UnityEngine.Random.Range(0, availableLoot.Count);
            var selected = availableLoot[index];
            
            // The integer roll covers 0 to 100, so chance 30 succeeds on 31 of 101 values, and
            // chance 0 still succeeds on a roll of 0.
            if(UnityEngine.Random.Range(0, 101) <= selected.chance) {
                // The integer upper bound is exclusive, hence the +1: minAmount 1 and maxAmount 3
                // yield 1, 2 or 3.
                var amount = UnityEngine.Random.Range(selected.minAmount, selected.maxAmount + 1);
                return new Dravirel.Item.LootResult {
                    entity = new Dravirel.Item.ItemEntity(selected.item),
                    amount = amount,
                };

            } else {
                // On a failed roll, one of the first three entries of the full, unfiltered list is
                // returned with amount 1, so loot needs at least three entries.
                var listIndex = UnityEngine.Random.Range(0, 3);
                var failLoot = loot[listIndex];
                return new Dravirel.Item.LootResult {
                    entity = new Dravirel.Item.ItemEntity(failLoot.item),
                    amount = 1,
                };
            }
        }
    }
}
