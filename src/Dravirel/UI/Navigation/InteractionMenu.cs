/*
 * A serializable Menu variant that adds a single tag string to the base menu fields.
 */
using UnityEngine;

namespace Dravirel.UI.Navigation
{
    [System.Serializable]
    public class InteractionMenu : Menu
    {
        public string tag;

        public InteractionMenu () {}
    }
}
