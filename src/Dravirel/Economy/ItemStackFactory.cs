/*
 * Rolls one loot entry into an ItemStack, or returns null. TryCreate scales the set's chance by
 * the difficulty's probability bonus and rolls it with PXDice.GiveMe. It then picks a rarity,
 * builds an ItemInstance with a prefix and suffix from AffixDatabase, and sets the amount. Rate
 * sums loot bonuses from day count, corruption, the loot stat and rain, and TryCreate falls back
 * to a rate of 1 if reading it throws.
 */
using System;
using Dravirel.Corruption;
using Dravirel.DayCycle;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.RPG;
using Dravirel.Scripts;
using UnityEngine;

namespace Dravirel.Economy
{
    public class ItemStackFactory
    {
        public static float Rate {
            get
            {
               // Four independent bonuses are added together. For example, a day bonus of 0.1, a
               // corruption bonus of 0.2, a loot stat of 0.3 and the flat 2 while raining give a
               // rate of 2.6.
               return Difficulty.Instance.current.dayCountBonus.GetBonus(DayCounter.Instance.daysPassed, LootBonusType.Loot)
                  + Difficulty.Instance.current.corruptionBonus.GetBonus(CorruptionManager.Instance.currentCorruption, LootBonusType.Loot)
                  + Stats.Instance.loot.Current
                  + (InvasionManager.Instance.raining ? 2 : 0);
            }
            
        }

        public static ItemStack TryCreate(LootSet set)
        {
            // The method returns null before allocating anything when the roll fails, the item is
            // missing, or minAmount is zero or below.
            if (!PXDice.GiveMe(set.chance * Difficulty.Instance.current.lootProbabilityBonus) ||
                set.item == null || set.minAmount <= 0) return null;

            var lootRate = 1f;
            try
            {
                lootRate = Rate;
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

            Item.Rarity rarity;
            // Consumables and reagents are always Common. Other items are Corrupted when the set
            // asks for it, and otherwise draw from LootHandler's weighted rarity table.
            if (set.item.type != ItemType.Consumables && set.item.type != ItemType.Reagents)
            {
                if (set.dropCorrupted)
                    rarity = Item.Rarity.Corrupted;
                else
                    rarity = LootHandler.GetRarity();
            }
            else
                rarity = Item.Rarity.Common;

            var instance = new ItemInstance(
                set.item,
                rarity,
                AffixDatabase.Instance.GetPrefix(set.item.type == ItemType.Weapons),
                AffixDatabase.Instance.GetSuffix(set.item.type == ItemType.Weapons));

            var stack = new ItemStack {instance = instance};

            if (set.item.stackable)
            {
                // The base amount comes from PXDice.Range between minAmount and maxAmount scaled
                // by lootAmountBonus and rounded up. Unless the item ID is villager, floor(amount
                // * lootRate) is then added. For example, amount 4 with rate 0.5 adds 2 to give 6,
                // and the fallback rate of 1 doubles the amount.
                stack.amount = PXDice.Range(set.minAmount, Mathf.CeilToInt((float) set.maxAmount * Difficulty.Instance.current.lootAmountBonus));
                if(set.item.ID != "villager")
                stack.amount += (int)Mathf.Floor(stack.amount * lootRate);
            }
            else
                stack.amount = PXDice.Range(set.minAmount, set.maxAmount);

            return stack;
        }
    }
}
