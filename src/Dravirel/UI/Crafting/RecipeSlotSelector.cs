/*
 * Narrows the highlight behaviour of ItemSlotSelector for recipe grid slots. While the grid holds
 * a chosen recipe, new selection and hover highlights are ignored. While this slot's
 * RecipeSelectable is selected, deselect and pointer-exit events are ignored, so its highlight
 * stays.
 */
using Project.Framework.Crafting;
using UnityEngine.EventSystems;

namespace Dravirel.UI.Crafting
{
    public class RecipeSlotSelector : ItemSlotSelector
    {
        public RecipeSelectable selectable;

        /// <summary>
        /// Requires a RecipeSelectable on the same object.
        /// </summary>
        private void Awake()
        {
            selectable = GetComponent<RecipeSelectable>();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            // The inherited state holder must be a RecipeGridStateHolder, or this cast throws.
            if (((RecipeGridStateHolder)_itemGridStateHolder).selected != null)
                return;

            base.OnSelect(eventData);
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (((RecipeGridStateHolder)_itemGridStateHolder).selected != null)
                return;

            base.OnPointerEnter(eventData);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (selectable.selected)
                return;

            base.OnDeselect(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (selectable.selected)
                return;

            base.OnPointerExit(eventData);
        }
    }
}
