/*
 * Rolls a drop table into item stacks. Each entry gets its own chance roll and then a random
 * amount. A stackable item whose amount is within the stack cap becomes one stack; larger amounts
 * go through a stacker of size maxStackSize, and non-stackable items go through a stacker of size
 * 1.
 */
using System;
using System.Collections.Generic;
using Dravirel.Items;
using UnityEngine;

namespace Dravirel.Loot
{
    public class SimpleLootSelector : ILootSelector
    {
        public List<LootInfo> items;

        private int maxStackSize;

        private ItemCollection _itemCollection;
        
        private IItemStacker _itemStacker;
        private IItemStacker _nonStackableItemStacker;

        private List<ItemCollection> looteableItems = new List<ItemCollection>();
        public SimpleLootSelector(List<LootInfo> items, int maxStackSize)
        {
            this.items = items;
            this.maxStackSize = maxStackSize;
            _itemStacker = new SimpleItemStacker(maxStackSize);
            _nonStackableItemStacker = new SimpleItemStacker(1);
        }

        public List<ItemCollection> SelectLoot()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (ThisItemWillBeLooted(items[i]))
                {
                    var amount = HowMuchOfThisItemWillBeLooted(items[i]);
                    if (items[i].item.stackable)
                    {
                        if (ItemAmountIsValidForStackSize(amount))
                        {
                            looteableItems.Add(new ItemCollection(amount, items[i].item));
                        }
                        else
                        {
                            looteableItems.AddRange(_itemStacker.StackItems(amount, items[i].item));
                        }
                    }
                    else
                    {
                        looteableItems.AddRange(_nonStackableItemStacker.StackItems(amount, items[i].item));
                    }
                }
            }
            return looteableItems;
        }

        bool ThisItemWillBeLooted(LootInfo loot)
        {
            var random = UnityEngine.Random.Range(0f, 100f);
            // 100 − random is also uniform on 0–100, so the check passes about percentage% of the
            // time. For example, a percentage of 30 passes when random is 80 (reversed 20) but not
            // when it is 50 (reversed 50).
            var reversedPercentage = 100f - random;

            return loot.percentage >= reversedPercentage;
           
        }

        int HowMuchOfThisItemWillBeLooted(LootInfo loot)
        {
            var minAmount = loot.minAmount;
            var maxAmount = loot.maxAmount;

            // Unity's integer Range excludes the max, so min 0 and max 3 yield 0 to 2, and the
            // clamp below turns 0 into 1.
            var amount = UnityEngine.Random.Range(minAmount, maxAmount);

            if (amount < 1)
            {
                amount = 1;
            }
            
            return amount;
        }

        bool ItemAmountIsValidForStackSize(int amount)
        {
            // With LootProvider's cap of 99, an amount of 99 stays one stack and 100 goes to the
            // stacker.
            return amount <= maxStackSize;
        }

        
    }
}
