/*
 * Keeps this client's list of bags in pickup range and the weighted table used to roll item
 * rarity. LootBag adds and removes itself by ID as the player enters and leaves range, and the
 * RefreshLootHandler message prunes bags that have become empty. Start sets the static Instance
 * and fills the table, so GetRarity depends on Start having run.
 */
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using Lean.Pool;
using Dravirel.Helpers;
using Dravirel.Item;
using UnityEngine;
using Mirror;

namespace Dravirel.Economy
{
    public class LootHandler : NetworkBehaviour
    {
        public List<LootBag> bags = new List<LootBag>();

        public bool HasLoot
        {
            get { return bags.Count > 0; }
        }

        public bool autoLoot = false;

        public static LootHandler Instance;

        void Start()
        {
            MessageDispatcher.AddListener("RefreshLootHandler", Refresh);
            Instance = this;
            InitializeLootRarityRandomizer();
        }

        void OnDestroy()
        {
            MessageDispatcher.RemoveListener("RefreshLootHandler", Refresh);
        }

        /// <summary>
        /// Adds one entry per point of each rarity's chance in the current difficulty, then
        /// shuffles. For example, Common 6, Uncommon 3 and Rare 1 give a 10-entry table where
        /// Common is drawn 60% of the time. Calling this again appends to the existing entries
        /// instead of replacing them.
        /// </summary>
        public void InitializeLootRarityRandomizer()
        {
            var currentDifficulty = RPG.Difficulty.Instance.current;

            for (var i = 0; i < currentDifficulty.commonChance; i++)
            {
                lootRarityRandomizer.Add(Rarity.Common);
            }

            for (var i = 0; i < currentDifficulty.uncommonChance; i++)
            {
                lootRarityRandomizer.Add(Rarity.Uncommon);
            }

            for (var i = 0; i < currentDifficulty.rareChance; i++)
            {
                lootRarityRandomizer.Add(Rarity.Rare);
            }

            for (var i = 0; i < currentDifficulty.epicChance; i++)
            {
                lootRarityRandomizer.Add(Rarity.Epic);
            }
     
            for (var i = 0; i < currentDifficulty.legendaryChance; i++)
            {
                lootRarityRandomizer.Add(Rarity.Legendary);
            }

            for (var i = 0; i < currentDifficulty.corruptedChance; i++)
            {
                lootRarityRandomizer.Add(Rarity.Corrupted);
            }

            PXShuffle.Shuffle(lootRarityRandomizer);
        }

        public void Refresh(IMessage msg)
        {
            // Iterating backwards keeps RemoveAt from skipping the element that shifts into the
            // freed slot.
            for (var i = bags.Count - 1; i >= 0; i--)
            {
                if (bags[i].IsEmpty)
                {
                    bags.RemoveAt(i);
                }
            }
        }

        public void AddBag(LootBag bag)
        {
            // A bag whose ID is already listed is ignored, so repeated detection lists it once.
            if (bags.FirstOrDefault(b => b.ID.Equals(bag.ID)) == null)
            {
                bags.Add(bag);
            }
        }

        public void RemoveBag(LootBag bag)
        {
            bags.RemoveAll(b => b.ID.Equals(bag.ID));
        }

        public void ToogleAutoLoot(bool value)
        {
            autoLoot = value;
        }

        public List<Rarity> lootRarityRandomizer = new List<Rarity>();

        public static Rarity GetRarity()
        {
            // Picks from the table uniformly, so each rarity's probability is its entry count
            // divided by the total.
            return Instance.lootRarityRandomizer[PXDice.Range(0, Instance.lootRarityRandomizer.Count)];
        }
    }
}
