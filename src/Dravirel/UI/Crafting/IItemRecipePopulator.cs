/*
 * Declares filling a list of UI item slots from a list of crafting recipes.
 */
using Project.Framework.Crafting;
using System.Collections.Generic;

namespace Dravirel.UI.Crafting
{
    public interface IItemRecipePopulator
    {
        void PopulateItemsOnUI(List<Recipe> recipes, List<ItemSlot> slots);
    }
}
