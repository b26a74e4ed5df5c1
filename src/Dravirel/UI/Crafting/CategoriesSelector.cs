/*
 * Tracks which category button in the crafting panel is active and reacts when that changes. Awake
 * gathers the CategoryController components of the direct children. Each controller calls
 * SetAsSelected from its own OnSelect, which deselects the previous controller, filters the recipe
 * collection by the new category, shows its title and clears the descriptor's selection.
 */
using Dravirel.Scriptable.Categories;
using Dravirel.UI.Inventory;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.UI.Crafting
{
    public class CategoriesSelector : MonoBehaviour
    {
        public CategoryController selected;
        public List<CategoryController> categories = new List<CategoryController>();
        public RecipeCollection recipes;
        public TextMeshProUGUI categoryNameText;
        public ItemDescriptor descriptor;
        public ItemGridItemSlotProvider slotProvider;
        public Project.Framework.Crafting.RecipeGridStateHolder gridStateHolder;
        public EventSystem eventSystem;

        public void Awake()
        {
            LoadCategories();
        }

        /// <summary>
        /// Reselecting the active controller returns early, so it is not deselected and reselected.
        /// Passing null deselects the current controller and skips the filtering block.
        /// </summary>
        public void SetAsSelected(CategoryController controller)
        {
            if (selected != null)
            {
                if (selected == controller)
                    return;

                // The previous controller's OnDeselect still sees itself as selected at this
                // point, so it clears the name text, grid state and descriptor, and the block
                // below then refills them for the new controller.
                selected.OnDeselect();
            }

            selected = controller;

            if (selected != null)
            {
                recipes.Filter(selected.category);
                categoryNameText.text = selected.category.title;
                descriptor.currentSelected = null;
            }
        }

        public void LoadCategories()
        {

            // The list is appended to without being cleared, so calling this again adds every
            // child a second time. Only direct children are checked, in hierarchy order.
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject go = transform.GetChild(i).gameObject;

                if (go != null)
                {
                    CategoryController category = go.GetComponent<CategoryController>();

                    if (category != null)
                        categories.Add(category);
                }
            }
        }
    }
}
