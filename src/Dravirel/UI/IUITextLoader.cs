/*
 * Declares setting a string on a UI Text component and clearing it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI
{
    public interface IUITextLoader
    {
        void LoadTextOnComponent(Text component, string text);
        void UnloadTextOnComponent(Text component);
    }
}
