/*
 * Describes one possible drop: the item, the amount range, a chance on a 0–100 scale, whether the
 * item drops Corrupted, and an optional minimum difficulty below which LootBag skips the set.
 */
using Dravirel.Item.Scriptable;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Economy
{
    [System.Serializable]
    public class LootSet
    {
        public Item.Scriptable.Item item;
        [Range(1, 99)]
        public int minAmount;
        [Range(1, 99)]
        public int maxAmount;
        [Range(0, 100)]
        public float chance;

        [Header("Corruption")]
        public bool dropCorrupted;

        public bool thereIsAMinimumDifficulty;
        public Difficulties minimumDifficulty;
    }
}
