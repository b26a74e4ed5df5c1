/*
 * Keeps a UI object selected across mouse clicks. Each frame it records the EventSystem's
 * selection whenever there is one. When the left, right or middle mouse button is pressed, it
 * restores the last recorded object as the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.UI.Crafting
{
    public class UICraftingNavigationPreventClick : MonoBehaviour
    {
        public GameObject currentSelected;
        public EventSystem eventSystem;
        public ItemGridStateHolder _itemGridStateHolder;
        public CategoriesSelector _categoriesSelector;

        private void Start()
        {
            currentSelected = eventSystem.currentSelectedGameObject;
        }

        private void Update()
        {
            if (eventSystem.currentSelectedGameObject != null)
            {
                currentSelected = eventSystem.currentSelectedGameObject;
            }

            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
            {
                if (currentSelected != null)
                    eventSystem.SetSelectedGameObject(currentSelected);
            }
        }
    }
}
