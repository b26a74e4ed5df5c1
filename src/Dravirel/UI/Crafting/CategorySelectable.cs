/*
 * Shows or hides a highlight object for a category button on select or deselect events and on
 * mouse hover. When the button's CategoryController is marked selected, all four handlers return
 * without touching the highlight, leaving it in whatever state it has.
 */
using UnityEngine;

namespace Dravirel.UI.Crafting
{
    public class CategorySelectable : MonoBehaviour, UnityEngine.EventSystems.ISelectHandler, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IDeselectHandler, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
    {
        public GameObject selector;

        private CategoryController _controller;

        /// <summary>
        /// Requires a CategoryController on the same object, because each handler reads its
        /// selected flag.
        /// </summary>
        private void Awake()
        {
            _controller = GetComponent<CategoryController>();
        }

        public void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            if (_controller.selected)
                return;

            selector.SetActive(true);
        }

        public void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            if (_controller.selected)
                return;

            selector.SetActive(false);
        }

        public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (_controller.selected)
                return;

            selector.SetActive(true);
        }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (_controller.selected)
                return;

            selector.SetActive(false);
        }
    }
}
