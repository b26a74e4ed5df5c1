/*
 * Text loader for the rarity label: it colours the text by the rarity name it receives and shows
 * it in upper case. Unloading clears and hides the label like the descriptor's plain loader.
 * ItemDescriptor passes an item's rarity here as a string.
 */
using TordeVel.Internationalization;
using Dravirel.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Inventory
{
    public class InventoryRarityTextLoader : IUITextLoader
    {
        public void LoadTextOnComponent(Text component, string text)
        {
            component.text = text;
            // The colour is picked before upper-casing because the lookup compares against the
            // exact ItemRarity names.
            component.color = GetRarityColor(text);
            component.text = component.text.ToUpper();
            component.gameObject.SetActive(true);
        }

        public void UnloadTextOnComponent(Text component)
        {
            component.text = null;
            component.gameObject.SetActive(false);
        }

        private Color GetRarityColor(string text)
        {
            // Each branch turns 0 to 255 channel values into Unity's 0 to 1 range, e.g. 170 / 255
            // is about 0.667. Text that matches no rarity name gets the same colour as Common, so
            // the white start value is never returned.
            var hex = Color.white;
            if (text.Equals(ItemRarity.Common.ToString()))
            {
                //170 / 124 / 85
                hex = new Color((float) 170 / 255, (float) 124 / 255, (float) 85 / 255);
            }
            else
            {
                if (text.Equals(ItemRarity.Epic.ToString()))
                {
                    //156 / 61 / 240
                    hex = new Color((float) 156 / 255, (float) 61 / 255, (float) 240 / 255);
                }
                else
                {
                    if (text.Equals(ItemRarity.Legendary.ToString()))
                    {
                        //177 / 37 / 54
                        hex = new Color((float) 177 / 255, (float) 37 / 255, (float) 54 / 255);
                    }
                    else
                    {
                        if (text.Equals(ItemRarity.Rare.ToString()))
                        {
                            // 4 / 116 / 189
                            hex = new Color((float) 4 / 255, (float) 116 / 255, (float) 189 / 255);
                        }
                        else
                        {
                            if (text.Equals(ItemRarity.Uncommon.ToString()))
                            {
                                // 60 / 173 / 58
                                hex = new Color((float) 60 / 255, (float) 173 / 255, (float) 58 / 255);
                            }
                            else
                            {
                                hex = new Color((float) 170 / 255, (float) 124 / 255, (float) 85 / 255);
                            }
                        }
                    }
                }
            }

            return hex;
        }
    }
}
