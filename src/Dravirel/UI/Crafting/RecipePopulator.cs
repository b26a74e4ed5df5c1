/*
 * Assigns recipes to grid slots by index and activates each slot that receives one. With 5 recipes
 * and 3 slots, slots 0 to 2 receive recipes 0 to 2 and recipes 3 and 4 are skipped. Slots past the
 * recipe count are left as they were.
 */
using Project.Framework.Crafting;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.UI.Crafting
{
    public class RecipePopulator : IItemRecipePopulator
    {
        public void PopulateItemsOnUI(List<Recipe> recipes, List<ItemSlot> slots)
        {
            for (int i = 0; i < recipes.Count; i++)
            {
                if (ThereIsOpenSlots(i, slots.Count))
                {
                    slots[i].gameObject.SetActive(true);
                    // Each slot object must carry a RecipeHolder.
                    slots[i].gameObject.GetComponent<RecipeHolder>().recipe = recipes[i];
                }
            }
        }

        private bool ThereIsOpenSlots(int index, int slotCount)
        {
            return index < slotCount;
        }
    }
}
