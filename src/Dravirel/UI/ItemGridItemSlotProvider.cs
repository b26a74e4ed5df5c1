/*
 * Supplies the ItemSlot list for a grid, filling it from the object's children when it is left
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.UI
{

    public class ItemGridItemSlotProvider : MonoBehaviour
    {
        public List<ItemSlot> itemSlots = new List<ItemSlot>();
        private void Awake()
        {
            if (itemSlots.Count < 1)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    // Takes direct children only, in hierarchy order; a child without an ItemSlot
                    // adds a null entry.
                    itemSlots.Add(transform.GetChild(i).gameObject.GetComponent<ItemSlot>());
                }
            }
        }

        public void ResetSlots()
        {
            itemSlots.ForEach(delegate (ItemSlot i)
            {
                i.gameObject.SetActive(false);
            });
        }
    }
}
