/*
 * Splits an amount of one item into full stacks of stackSize, plus one partial stack for any
 * remainder. StackItems clears and returns the same internal list on every call, so a result kept
 * from an earlier call changes when StackItems is called again.
 */
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Scriptable;
using Dravirel.Inventory;
using Dravirel.Network;
using System;

namespace Dravirel.Items
{
    public class SimpleItemStacker : IItemStacker
    {
        List<ItemCollection> _stacks = new List<ItemCollection>();

        private int stackSize;

        public SimpleItemStacker(int stackSize) {
            this.stackSize = stackSize;
        }

        /// <summary>
        /// With stackSize 20, amount 45 gives stacks of 20, 20 and 5. Amount 40 gives two stacks
        /// with no remainder, and amount 0 gives an empty list.
        /// </summary>
        public List<ItemCollection> StackItems(int amount, Scriptable.Item item) {
            _stacks.Clear();

            var stackCount = GetStackCount(amount);

            CreateStacks(stackCount, item);

            var moduleAmount = GetAmountByStackModule(amount);


            if (moduleAmount > 0) 
            {
                _stacks.Add(CreateStack(moduleAmount, item));
            }

            return _stacks;
        }

        private int GetAmountByStackModule(int amount) {
            return amount % stackSize;
        }

        /// <summary>
        /// The float parameter makes the division floating-point, and the result is then truncated.
        /// For example, 45/20 = 2.25 becomes 2 full stacks.
        /// </summary>
        private int GetStackCount(float amount) {
            return (int)Math.Truncate(amount / stackSize);
        }

        private void CreateStacks(int stackCount, Scriptable.Item item) 
        {
            for (var i = 0; i < stackCount; ++i) {
                _stacks.Add(CreateStack(stackSize, item));
            }
        }

        private ItemCollection CreateStack(int size, Scriptable.Item item) {
            return new ItemCollection(size, item);
        }
    }
}
