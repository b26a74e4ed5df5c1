/*
 * Holds the row of shortcut visualizers and converts it to and from a list of item IDs. Favorite
 * places an item in the first free slot, or removes it if it is already found before any free
 * slot. Unfavorite clears the matching slot and shifts later items one slot left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravirel.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    using Item = Dravirel.Item.Scriptable.Item;

    public class UIController_Shortcut : MonoBehaviour
    {
        public List<Visualizer_Shortcut> shortcuts = new List<Visualizer_Shortcut>();
        public static UIController_Shortcut Instance;

        void Start()
        {
            Instance = this;
        }

        public List<string> GetShortcutState()
        {
            List<string> states = new List<string>();

            // Null slots and empty slots are skipped, so the list only holds the filled slots in
            // order.
            foreach (Visualizer_Shortcut shortcut in shortcuts)
            {
                if (shortcut != null)
                {
                    if (shortcut.item != null)
                    {
                        states.Add(shortcut.item.ID);
                    }
                }
            }

            return states;
        }

        public void SetShortcutState(List<string> states)
        {
            for (int index = 0; index < shortcuts.Count; index++)
            {
                Visualizer_Shortcut shortcut = shortcuts[index];

                // Slots past the end of the list are left unchanged. An ID with no matching
                // database item sets the slot to null.
                if (states.Count > index)
                {
                    shortcut.item = Database.Instance.items.FirstOrDefault((Item i) =>
                        i != null && i.ID == states[index]);
                }
            }
        }

        public void Favorite(Item item)
        {
            if (item == null) return;

            // The scan stops at the first empty slot or at a slot holding this same item
            // reference, whichever comes first.
            foreach (Visualizer_Shortcut sh in shortcuts)
            {
                if (sh.item == null)
                {
                    sh.item = item;
                    break;
                }

                else if (sh.item == item)
                {
                    this.Unfavorite(item);
                    break;
                }
            }
        }

        public void Unfavorite(Item item)
        {
            if (item == null) return;

            for (int i = 0; i < shortcuts.Count; i++)
            {
                // Matches by ID, not by reference.
                if (shortcuts[i].item != null && shortcuts[i].item.ID.Equals(item.ID))
                {
                    shortcuts[i].item = null;

                    // Shift right assets back a square
                    for (int j = i; j < shortcuts.Count - 1; j++)
                    {
                        shortcuts[j].item = shortcuts[j + 1].item;
                        shortcuts[j + 1].item = null;
                    }

                    break;
                }
            }
        }
    }
}
