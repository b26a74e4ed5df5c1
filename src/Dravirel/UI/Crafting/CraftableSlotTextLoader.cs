/*
 * Writes text into a UI Text and activates its object, or clears the text and deactivates the
 * object, so an unloaded slot shows no amount label.
 */
using UnityEngine.UI;

namespace Dravirel.UI.Crafting
{
    public class CraftableSlotTextLoader : IUITextLoader
    {
        public void LoadTextOnComponent(Text component, string text)
        {
            component.text = text;
            component.gameObject.SetActive(true);
        }

        public void UnloadTextOnComponent(Text component)
        {
            component.text = null;
            component.gameObject.SetActive(false);
        }
    }
}
