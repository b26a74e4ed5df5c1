/*
 * Grid selection holder that moves the selector highlight from the previous slot to the new one
 * and keeps the EventSystem's selection in step.
 */
using Dravirel.UI;
using UnityEngine;

namespace Project.Framework.Crafting {

    public class RecipeGridStateHolder : ItemGridStateHolder {

        /// <summary>
        /// Set and cleared by RecipeSelectable clicks; SetAsSelected does not change it.
        /// </summary>
        public GameObject selected;

        public override void SetAsSelected(GameObject slot) {
            if(slot == null) {
                return;
            }
            if(currentSelected != null) {
                currentSelected.GetComponent<ItemSlotSelector>().DeactivateSelector();
            }
            currentSelected = slot;
            currentSelected.GetComponent<ItemSlotSelector>().ActivateSelector();
            // The slot is pushed to the EventSystem only when it holds a different object or none,
            // so an already selected slot is not selected again.
            if (_eventSystem.currentSelectedGameObject == null || !_eventSystem.currentSelectedGameObject.Equals(currentSelected)) {
                _eventSystem.SetSelectedGameObject(currentSelected);
            }
        }
    }
}
