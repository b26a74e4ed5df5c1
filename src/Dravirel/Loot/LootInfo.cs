/*
 * One drop-table entry: an item, its drop chance in percent (0–100) and an amount range.
 */
using System;
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Loot
{
    [Serializable]
    public class LootInfo
    {
        public string name;
        public Dravirel.Scriptable.Item item;
        [Range(0,100)]
        public float percentage;
        public int minAmount;
        public int maxAmount;
    }
}
