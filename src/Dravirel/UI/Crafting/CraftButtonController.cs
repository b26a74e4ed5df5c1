/*
 * Connects the craft button to the recipe grid and the counter. LateUpdate mirrors the grid's
 * selected slot and caches its RecipeHolder, which CraftingCounter also reads for timing. Add
 * queues that recipe on the craft agent with the counter's count.
 */
using Dravirel.Crafting;
using UnityEngine;

namespace Dravirel.UI.Crafting
{
    public class CraftButtonController : MonoBehaviour
    {
        public GameObject selected;
        public Project.Framework.Crafting.RecipeGridStateHolder grid;
        public RecipeHolder recipeHolder;
        public CraftAgent craftAgent;

        public CraftingCounter counter;

        /// <summary>
        /// GetComponent runs only when the selection changes. A cleared grid selection sets both
        /// fields to null, and Add then does nothing.
        /// </summary>
        private void LateUpdate()
        {

            if (grid.selected != null)
            {
                if (grid.selected != selected)
                {
                    selected = grid.selected;
                    recipeHolder = selected.GetComponent<RecipeHolder>();
                }
            }
            else
            {
                selected = null;
                recipeHolder = null;
            }
        }

        public void Add()
        {
            if (recipeHolder != null)
            {
                Debug.Log("Eae?");
                craftAgent.AddOnQueue(recipeHolder.recipe, counter.count);
            }
        }
    }
}
