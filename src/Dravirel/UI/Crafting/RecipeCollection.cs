/*
 * Holds the recipe list shown for the active category and pushes it into the item grid through a
 * RecipePopulator. CategoriesSelector calls Filter when a category becomes active. A null category
 * clears the list, and any other category hands the current filteredRecipes to the populator.
 */
using Project.Framework.Crafting;
using System.Collections.Generic;
using Dravirel.Items;
using Dravirel.Scriptable.Categories;
using UnityEngine;

namespace Dravirel.UI.Crafting
{
    public class RecipeCollection : MonoBehaviour
    {
        public List<Recipe> filteredRecipes = new List<Recipe>();
        public List<ItemCollection> itemCollections = new List<ItemCollection>();
        public RecipesRepository repository;
        private IItemRecipePopulator _populator;
        public ItemGridItemSlotProvider itemGridProvider;

        private void Awake()
        {
            _populator = new RecipePopulator();
        }

        public void Filter(Category category)
        {
            if (category == null)
            {
                filteredRecipes.Clear();
                return;
            }

            ExtractItemCollections();
        }

        /// <summary>
        /// itemCollections is emptied on every call, even when nothing is populated. A null or
        /// empty list returns before the grid slots are touched, so the slots keep the recipes they
        /// had before.
        /// </summary>
        public void ExtractItemCollections()
        {
            itemCollections.Clear();

            if (filteredRecipes == null) return;

            if (filteredRecipes.Count < 1) return;

            _populator.PopulateItemsOnUI(filteredRecipes, itemGridProvider.itemSlots);
        }
    }
}
