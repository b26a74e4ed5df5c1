/*
 * Pairs a window GameObject with its controller so they can be set together.
 */
using UnityEngine;

namespace Dravirel.UI
{
    [System.Serializable]
    public class UIPartial
    {
        public GameObject gameObject;
        public IUIController controller;
    }
}
