/*
 * Writes text into a UI Text for a RecipeSlot and colors it by whether the inventory holds enough
 * of the item for the recipe.
 */
using Dravirel.UI;
using Dravirel.UI.Crafting;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Framework.Crafting {

    public class RecipeTextLoader : IUITextLoader {

        private RecipeSlot slot;

        public RecipeTextLoader(RecipeSlot slot) {
            this.slot = slot;
        }

        public void LoadTextOnComponent(Text component, string text) {
            component.text = text;
            // Example: a recipe amount of 3 with 2 in the inventory uses lessColor, while 3 with 3
            // uses enoughColor.
            component.color = slot.recipe.amount > slot.amountOnInventory ? slot.lessColor : slot.enoughColor ;
            component.gameObject.SetActive(true);
        }

        public void UnloadTextOnComponent(Text component) {
            component.text = null;
            component.gameObject.SetActive(false);
        }
    }
}
