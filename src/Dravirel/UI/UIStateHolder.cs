/*
 * Holds a single flag recording whether a UI window is open.
 */
using UnityEngine;

namespace Dravirel.UI
{
    public class UIStateHolder : MonoBehaviour
    {
        public bool UIIsOpen;
    }
}
