/*
 * Draws one item icon every frame and hides it by zero alpha when no item is assigned. It shows
 * the item tooltip on both selection and mouse hover, and hides it on deselect or mouse exit.
 */
using Dravirel.Item.Scriptable;
using Dravirel.UI.Tooltips;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Visualizers{
    using Item = Dravirel.Item.Scriptable.Item;
    public class Visualizer_ItemScriptable : MonoBehaviour {
        public Item item;
        public Image image;
        public CanvasGroup fade;

        void Update() {
            Show();
        }

        public void Show(){
            // The sprite is cleared as well, so an emptied slot keeps no stale icon.
            if(item == null) {
                image.sprite = null;
                fade.alpha = 0;
                return;
            }
            image.sprite = item.sprite;
            fade.alpha = 1;
        }
        /// <summary>
        /// Selection events cover controller and keyboard navigation; the mouse events below do the
        /// same for pointer hover.
        /// </summary>
        public void OnSelectedInvoker() => Tooltip_Item.Instance.ShowBase(item, gameObject);
        public void OnDeselectInvoker() => Tooltip_Item.Instance.Hide();
        public void OnMouseEnterInvoker() => Tooltip_Item.Instance.ShowBase(item, gameObject);
        public void OnMouseExitInvoker() => Tooltip_Item.Instance.Hide();
    }
}
