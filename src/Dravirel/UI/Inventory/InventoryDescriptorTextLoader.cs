/*
 * Plain text loader for the item descriptor: loading writes the string and shows the Text object,
 * and unloading clears the string and hides it.
 */
using TordeVel.Internationalization;
using UnityEngine.UI;

namespace Dravirel.UI.Inventory
{
    public class InventoryDescriptorTextLoader : IUITextLoader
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
