/*
 * Takes every item shown on a chest grid by unloading each filled slot in grab mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.UI
{
    public class AllItemsOnGridGrabber : IItemSlotGrabber
    {
        private List<ItemSlot> _slots;
        private ItemSlot _tempSlot;

        public AllItemsOnGridGrabber(List<ItemSlot> slots)
        {
            // Keeps the caller's list itself rather than a copy, so slots added to that list later
            // are still grabbed.
            _slots = slots;
        }

        public void Grab()
        {
            for(int i = 0; i < _slots.Count; i++)
            {
                _tempSlot = _slots[i];
                if (!_tempSlot.isEmpty)
                {
                    _tempSlot.UnloadItem(true);
                }
            }
        }
    }
}
