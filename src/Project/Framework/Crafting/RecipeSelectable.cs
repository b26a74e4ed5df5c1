/*
 * Click toggle that lets one recipe at a time claim the grid's selected field.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Project.Framework.Crafting {

    public class RecipeSelectable : MonoBehaviour, IPointerClickHandler {

        public bool selected = false;
        public RecipeGridStateHolder recipeGrid;

        public void OnPointerClick(PointerEventData eventData) {
            // An unselected recipe claims the grid only when nothing else holds it, so clicking a
            // second recipe does nothing; clicking the selected one releases it.
            if(!selected) {
                if(recipeGrid.selected == null) {
                    recipeGrid.selected = this.gameObject;
                    selected = true;
                }
            } else {
                recipeGrid.selected = null;
                selected = false;
            }
        }

    }
}
