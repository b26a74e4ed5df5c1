/*
 * Puts a sprite on a slot's image and shows it, or clears the sprite and hides the image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI
{
    public class ItemSlotImageLoader : IUIImageLoader
    {
        public void LoadImageOnComponent(Image component, Sprite sprite)
        {
            component.sprite = sprite;
            component.gameObject.SetActive(true);
        }

        public void UnloadImageOnComponent(Image component)
        {
            component.sprite = null;
            component.gameObject.SetActive(false);

        }
    }
}
