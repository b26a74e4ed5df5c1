/*
 * Shows the ingredients of whichever recipe slot is currently selected in the item grid. Each
 * LateUpdate polls the state holder. A change of selection loads the recipe's inputs into the
 * provider's RecipeSlot list, one input per slot, and an empty selection unloads them all.
 */
using Project.Framework.Crafting;
using UnityEngine;

namespace Dravirel.UI.Crafting
{
    public class IngredientsPopulator : MonoBehaviour
    {
        public RecipeSlotsProvider provider;
        public ItemGridStateHolder stateHolder;
        public GameObject currentSelected;
        
        private Recipe _recipe;
        
        /// <summary>
        /// While nothing is selected, every slot is unloaded on each frame. If the new selection
        /// has no RecipeHolder or has a null recipe, currentSelected still moves to it and the
        /// previously loaded ingredients stay shown.
        /// </summary>
        private void LateUpdate()
        {
            if (stateHolder.currentSelected == null)
            {
                UnloadRecipeIngredients();
                currentSelected = null;
            }
            else
            {
                if (stateHolder.currentSelected == currentSelected)
                    return;

                currentSelected = stateHolder.currentSelected;

                RecipeHolder currentRecipe = currentSelected.GetComponent<RecipeHolder>();
                
                if (currentRecipe != null)
                {
                    _recipe = currentRecipe.recipe;

                    if (_recipe != null)
                        LoadRecipeIngredients();
                }
            }
        }

        /// <summary>
        /// Inputs map to slots by index, so a recipe with 3 inputs fills slots 0 to 2 and leaves
        /// the rest unloaded. The provider needs at least as many slots as the recipe has inputs,
        /// or the indexer throws.
        /// </summary>
        private void LoadRecipeIngredients()
        {
            UnloadRecipeIngredients();

            for (int i = 0; i < _recipe.input.Count; i++)
            {
                provider.recipes[i].LoadRecipe(_recipe.input[i]);
            }
        }

        /// <summary>
        /// Every slot in the provider is unloaded, not only the ones the last recipe used.
        /// </summary>
        private void UnloadRecipeIngredients()
        {
            provider.recipes.ForEach(r =>
            {
                r.UnloadRecipe();
            });
        }
    }
}
