/*
 * Highlights an item slot on keyboard or pad selection and on mouse hover. Select and pointer
 * enter show the selector object and report the slot to the ItemGridStateHolder on the parent.
 * Deselect and pointer exit hide the selector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.UI
{
    public class ItemSlotSelector : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IPointerExitHandler, IDeselectHandler
    {
        
        public GameObject selector;

        public ItemGridStateHolder _itemGridStateHolder;

        private void Awake()
        {
            // Every slot starts with its highlight hidden.
            DeactivateSelector();
            GetNeededComponents();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            GetNeededComponents();
            ActivateSelector();
            _itemGridStateHolder.SetAsSelected(this.gameObject);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            GetNeededComponents();
            DeactivateSelector();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            GetNeededComponents();
            ActivateSelector();
            _itemGridStateHolder.SetAsSelected(this.gameObject);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            GetNeededComponents();
            // When the pointer leaves, the highlight is hidden but the state holder's current
            // selection stays as it is.
            DeactivateSelector();
        }

        public void ActivateSelector()
        {
            selector.SetActive(true);
        }

        public void DeactivateSelector()
        {
            selector.SetActive(false);
        }

        private void GetNeededComponents()
        {
            if(_itemGridStateHolder == null)
            {
                // Only the direct parent is searched, so a slot placed under another object finds
                // no holder.
                _itemGridStateHolder = transform.parent.GetComponent<ItemGridStateHolder>();
            }
        }
    }
}
