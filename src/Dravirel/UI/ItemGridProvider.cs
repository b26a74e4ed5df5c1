/*
 * Holds a reference to an item grid so other components can reach it.
 */
using UnityEngine;

namespace Dravirel.UI
{
    public class ItemGridProvider : MonoBehaviour
    {
        public ItemGridItemSlotProvider itemGrid;
    }
}
