/*
 * Extends the simple window controller for keyboard or gamepad navigation. Opening freezes the
 * player unit, puts the first navigation element into the EventSystem and registers this window
 * with the UIManager. Closing hides the window, unfreezes the player and clears the UIManager's
 * current window.
 */
using Dravirel.Singletons;
using Dravirel.UI;
using Dravirel.World.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.UI
{
    public class NavigableUIController : SimpleUIController
    {
        public GameObject firstNavigationElement;
        public EventSystem eventSystem;
        private ItemSlotSelector _tempItemSlotSelector;
        private void Start()
        {
           
        }

        public override void Open(ChunkEntityIdentity identity)
        {
            if (Opened)
            {
                return;
            }

            PlayerManager.unit.Networkparalized = true;

            this.identity = identity;
            this.gameObject.SetActive(true);
            // Setting firstSelectedGameObject as well lets fallback code such as
            // UINavigationPreventClick reselect this element after a mouse click.
            eventSystem.SetSelectedGameObject(firstNavigationElement);
            eventSystem.firstSelectedGameObject = firstNavigationElement;
            Opened = true;
            // UIManager's Escape handling closes whichever controller is registered here.
            UIManager.SetCurrentOpenedUIPartial(this);
            
        }

        public override void Close()
        {
            base.Close();
            PlayerManager.unit.Networkparalized = false;
            UIManager.SetCurrentOpenedUIPartial(null);
           
        }

        public UIManager UIManager;
    }
}
