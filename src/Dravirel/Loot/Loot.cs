/*
 * Holds the item stacks of a container. Each stack is told which loot and index it sits at, so a
 * stack can later empty its own slot.
 */
using System.Collections.Generic;
using Dravirel.Framework.UI;
using Dravirel.Items;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.Loot
{
    public class Loot : MonoBehaviour, ILoot
    {
        public List<ItemCollection> items = new List<ItemCollection>();

        private ChunkEntityIdentity _identity;
        private void Start()
        {
            _identity = GetComponent<ChunkEntityIdentity>();
        }

        public void SetLoot(List<ItemCollection> loot)
        {
            items = loot;

            if (loot != null)
            {
                for (int i = 0; i < loot.Count; i++)
                {
                    // Indices follow list order. SetItem continues from Count, so an appended
                    // stack gets the next index.
                    loot[i].SetLootInfo(this, i);
                }
            }
        }

        public List<ItemCollection> GetLoot()
        {
            return items;
        }

        public void SetItem(ItemCollection item)
        {
            if (items is null) items = new List<ItemCollection>();
            item.SetLootInfo(this, items.Count);
            items.Add(item);
        }
    }
}
