/*
 * Every frame, after other updates, sets the inventory's action prompt from the slot that the
 * shared ItemGridStateHolder reports as selected. The prompt is hidden when nothing usable is
 * selected, reads "Unequip" for an equipment slot, "Use" for a consumable and "Equip" for any
 * other item type. Show and Hide always toggle the icon and the label together, and Start is
 * empty.
 */
using System;
using TordeVel.Internationalization;
using Dravirel.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Inventory
{
    public class InventoryButtonContentChanger : MonoBehaviour
    {
        public ItemGridStateHolder itemGridStateHolder;
        public TextMeshProUGUI text;
        public Image icon;

        void Start()
        {

        }

        void LateUpdate()
        {
            // Any exception in this block, such as one raised while reading the selected slot's
            // item, hides the prompt instead of propagating.
            try
            {
                var typed = itemGridStateHolder.currentSelectedSlot.item;
                if (itemGridStateHolder.currentSelectedSlot == null)
                {
                    Hide();
                    return;
                }
                if (itemGridStateHolder.currentSelectedSlot.isEmpty)
                {
                    Hide();
                    return;
                }

                if (typed != null)
                {
                    Show();
                    if (itemGridStateHolder.currentSelectedSlot.equipmentSlot)
                    {
                        text.text = "Unequip";
                    }

                    else
                    {
                        // Only Consumable maps to "Use"; every other ItemUsages value falls
                        // through to "Equip".
                        switch (typed.item.itemType)
                        {
                            case Dravirel.Scriptable.ItemUsages.Consumable:
                                text.text = "Use";
                                break;
                            default:
                                text.text = "Equip";
                                break;
                        }
                    }
                }

                else
                {
                    Hide();
                }
            }
            catch (Exception)
            {
                Hide();
            }

        }

        private void Hide()
        {
            icon.gameObject.SetActive(false);
            text.gameObject.SetActive(false);
        }

        private void Show()
        {
            icon.gameObject.SetActive(true);
            text.gameObject.SetActive(true);
        }
    }
}
