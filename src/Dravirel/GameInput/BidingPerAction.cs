using UnityEngine;

namespace Dravirel.GameInput
{
    /// <summary>
    /// The prompt for an action's binding: its button sprite, and the key's name as text for
    /// keyboard bindings.
    /// </summary>
    public class BidingPerAction
    {
        public Sprite sprite;
        public string text;
    }
}
