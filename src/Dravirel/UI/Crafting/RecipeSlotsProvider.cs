/*
 * Collects the RecipeSlot components of the direct children in Awake, in hierarchy order.
 * IngredientsPopulator uses that order as the input index, so the first child shows the first
 * recipe input. The list is appended to and never cleared here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.UI.Crafting
{
    public class RecipeSlotsProvider : MonoBehaviour
    {
        public List<RecipeSlot> recipes = new List<RecipeSlot>();

        private void Awake()
        {
            GetSlots();
        }

        private void GetSlots()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject go = transform.GetChild(i).gameObject;

                if (go != null)
                {
                    RecipeSlot recipe = go.GetComponent<RecipeSlot>();

                    if (recipe != null)
                        recipes.Add(recipe);
                }
            }
        }
    }
}
