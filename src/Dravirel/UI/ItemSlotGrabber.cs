/*
 * Reads the local player's chest-window input each frame. Cancel takes every item and closes the
 * window, while Confirm or a left click takes the selected item.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.UI
{
    public class ItemSlotGrabber : MonoBehaviour
    {
        public EventSystem eventSystem;

        public ItemGridProvider _itemGridProvider;

        private IItemSlotGrabber _selectedItemGrabber;
        private IItemSlotGrabber _allItemsGrabber;
        public Dravirel.Inventory.InventoryManipulator inventoryManipulator;

        Rewired.Player _player;

        public ChestUIController _controller;

        private void Awake()
        {
            _selectedItemGrabber = new SingleSelectedItemGrabber(eventSystem);
            // Needs _itemGridProvider.itemGrid set in the inspector; the slot list is shared with
            // it, not copied.
            _allItemsGrabber = new AllItemsOnGridGrabber(_itemGridProvider.itemGrid.itemSlots);
            _player = ReInput.players.GetPlayer(0);
        }
        private void Update()
        {
            if (_player.GetButtonDown("Cancel"))
            {
                _allItemsGrabber.Grab();
                _controller.Close();
                // Returning here skips the Confirm check, so a single frame never does both.
                return;
            }
            if (_player.GetButtonDown("Confirm") || Input.GetMouseButtonDown(0))
            {
                _selectedItemGrabber.Grab();
            }
        }
    }
}
