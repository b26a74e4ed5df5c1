/*
 * Takes the item out of whichever slot the EventSystem has selected. It runs a chain of checks
 * that stops at the first failure: something must be selected, and it must carry an
 * ItemSlotSelector whose selector object is active. It must also carry an ItemSlot that is not
 * empty. Each step stores its result in a field that the next step reads, so the helpers only work
 * in the order Grab calls them.
 */
using Dravirel.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.UI
{
    public class SingleSelectedItemGrabber : IItemSlotGrabber
    {
        public EventSystem eventSystem;

        private GameObject _currentSelectedObject;
        private ItemSlot _itemSlot;
        private ItemSlotSelector _itemSlotSelector;

        public SingleSelectedItemGrabber(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
        public void Grab()
        {
            GetCurrentSelectedItemSlot();

            if(!ItemSlotExists())
            {
                return;
            }

            GetItemSlotSelector();

            if(!SlotSelectorExists())
            {
                return;
            }

            if(!IsSlotSelectorActive())
            {
                return;
            }

            GetItemSlot();

            if(_itemSlot == null)
            {
                return;
            }

            if(ThereIsAnItemOnThisSlot(_itemSlot))
            {
                _itemSlot.UnloadItem(true);
            }

        }

        private void GetCurrentSelectedItemSlot()
        {
            _currentSelectedObject = eventSystem.currentSelectedGameObject;
        }

        private bool ItemSlotExists()
        {
            return (_currentSelectedObject != null);
        }

        private void GetItemSlotSelector()
        {
            // Selection can move between Grab calls, so the selector is looked up again each time.
            _itemSlotSelector = _currentSelectedObject.GetComponent<ItemSlotSelector>();
        }

        private bool SlotSelectorExists()
        {
            return (_itemSlotSelector != null);
        }

        private bool IsSlotSelectorActive()
        {
            // activeSelf reads the selector object's own flag, so a selector under an inactive
            // parent still counts as active.
            return (_itemSlotSelector.selector.activeSelf);
        }

        private void GetItemSlot()
        {
            _itemSlot = _currentSelectedObject.GetComponent<ItemSlot>();
        }

        private bool ThereIsAnItemOnThisSlot(ItemSlot itemSlot)
        {
            // Reads the _itemSlot field rather than the parameter; Grab passes that same field, so
            // both are the same slot.
            return (!_itemSlot.isEmpty);
        }
    }
}
