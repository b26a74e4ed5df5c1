/*
 * Declares assigning a sprite to a UI Image and clearing it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI
{
    public interface IUIImageLoader
    {
        void LoadImageOnComponent(Image component, Sprite sprite);
        void UnloadImageOnComponent(Image component);
    }
}
