/*
 * Tracks which item slot is selected in a grid, moving the highlight and keeping the EventSystem's
 * selection in step.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.UI
{
    public class ItemGridStateHolder : MonoBehaviour
    {
        public GameObject currentSelected;

        public EventSystem _eventSystem;

        public ItemSlot currentSelectedSlot;

        public virtual void SetAsSelected(GameObject slot)
        {
            if (slot == null) return;
            if (currentSelected != null)
            {
                currentSelected.GetComponent<ItemSlotSelector>().DeactivateSelector();
            }

            currentSelected = slot;
            currentSelected.GetComponent<ItemSlotSelector>().ActivateSelector();
            currentSelectedSlot = currentSelected.GetComponent<ItemSlot>();

            // Selecting through the EventSystem raises OnSelect on the slot, which calls back into
            // this method. This check ends that loop once the holder and the EventSystem agree.
            if(_eventSystem.currentSelectedGameObject == null || !_eventSystem.currentSelectedGameObject.Equals(currentSelected))
                _eventSystem.SetSelectedGameObject(currentSelected);
        }
    }
}
