/*
 * A ScriptableObject asset, created from the "new Farm/FarmSeed" menu, that holds a seed's item
 * id, growth value, sprite list and loot sets.
 */
using System.Collections.Generic;
using Dravirel.Economy;
using UnityEngine;

namespace Dravirel
{
    [CreateAssetMenu(fileName = "New Farm Seed", menuName = "new Farm/FarmSeed", order = 0)]
    public class FarmSeed : ScriptableObject
    {
        public string itemId;
        public float growthValue = 10000;
        public List<Sprite> sprites = new List<Sprite>();
        public List<LootSet> loot = new List<LootSet>();
    }
}
