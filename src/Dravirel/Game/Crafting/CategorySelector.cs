/*
 * Shows the recipes of one crafting category in a fixed pool of recipe slots and keeps the
 * category button list in step with it. Awake gathers one UIRecipe per child of parent, in
 * hierarchy order. Load fills those slots from the global recipe database, re-fills them so
 * craftable recipes come first, sets the localized title, opens and selects the category's button,
 * and rebuilds explicit up/down navigation. DynamicCategorie calls UpdateNavigation whenever a
 * button's unlock state changes, and OnDisable collapses the button groups that Load opened.
 */
using Dravirel.Crafting;
using Project.Framework.Crafting;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TordeVel.Internationalization;

namespace Dravirel.Game.Crafting
{
    using Navigation = UnityEngine.UI.Navigation;
    public class CategorySelector : MonoBehaviour
    {
        #region fields
        public GlobalRecipeDatabase globalRecipeDatabase;
        public GameObject parent;
        public TextMeshProUGUI name;
        /// <summary>
        /// Slots in the same order as the children of parent; Load walks parent.transform again and
        /// relies on that order matching this list.
        /// </summary>
        List<UIRecipe> uiRecipes = new List<UIRecipe>();

        /// <summary>
        /// Load and OnDisable index this list with fixed numbers up to 21, so it must hold at least
        /// 22 buttons for every category to load.
        /// </summary>
        public List<Button> navigationList;

        private Dravirel.Crafting.Crafting crafting;
        #endregion

        #region update
        private void Awake()
        {
            // Every child of parent is expected to carry a UIRecipe; Load calls members on each
            // entry.
            foreach (Transform child in parent.transform)
            {
                uiRecipes.Add(child.GetComponent<UIRecipe>());
            }
            // If no object is tagged "Crafting", the lookup returns null and GetComponent throws
            // here.
            crafting = GameObject.FindGameObjectWithTag("Crafting").GetComponent<Dravirel.Crafting.Crafting>();
        }

        private void OnEnable()
        {
            // Each time the panel is shown it reopens on the CookingFood category, whichever
            // category was open before.
            Load((int)Categories.CookingFood);
        }

        /// <summary>
        /// Links each button only to its nearest usable neighbours in list order, skipping buttons
        /// that are inactive in the hierarchy or not interactable. For example, if buttons 0 to 3
        /// exist and 1 is hidden, 0 goes down to 2 and 2 goes up to 0. An unusable button keeps no
        /// up or down link, and every button loses its left link.
        /// </summary>
        public void UpdateNavigation()
        {
            int i = 0;
            foreach (var button in navigationList)
            {
                // Navigation is a struct, so this is a copy; the changes only take effect when it
                // is assigned back to the button after the loops.
                var nav = button.navigation;
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnUp = null;
                nav.selectOnDown = null;
                nav.selectOnLeft = null;

                if (button.interactable && button.gameObject.activeInHierarchy)
                {
                    for (int j = i + 1; j < navigationList.Count; j++)
                    {
                        if (navigationList[j].gameObject.activeInHierarchy && navigationList[j].interactable)
                        {
                            nav.selectOnDown = navigationList[j];
                            break;
                        }
                    }
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (navigationList[j].gameObject.activeInHierarchy && navigationList[j].interactable)
                        {
                            nav.selectOnUp = navigationList[j];
                            break;
                        }
                    }
                }
                button.navigation = nav;
                i++;
            }
        }

        public void Load(int category)
        {
            // A recipe belongs to the category when its type, cast to int, equals the passed
            // number.
            var list = globalRecipeDatabase.recipes.Where(recipe => (int)recipe.type == category).ToList();

            // Slot i shows recipe i. Recipes beyond the slot count are not shown, and slots beyond
            // the recipe count are hidden and cleaned.
            for (int i = 0; i < uiRecipes.Count; i++)
            {
                if (i < list.Count)
                {
                    var recipe = list[i];
                    uiRecipes[i].gameObject.SetActive(true);
                    uiRecipes[i].Load(recipe);
                }
                else
                {
                    uiRecipes[i].gameObject.SetActive(false);
                    uiRecipes[i].Clean();
                }
            }

            List<Recipe> crafteable = new List<Recipe>();
            // Takes the recipes of the slots that hold one and sorts them so the highest craftable
            // values come first. The sort is stable, so ties keep slot order.
            foreach (var uiRecipe in uiRecipes.FindAll(r => r.recipe != null).OrderByDescending(r => r.craftable).ToList())
            {
                crafteable.Add(uiRecipe.recipe);
            }

            var count = 0;
            // Reloads the slots in child order from the sorted list and stops when it runs out.
            // For example, with three recipes where only the second is craftable, slot 0 gets the
            // second recipe and slots 1 and 2 get the first and third.
            foreach (Transform item in parent.transform)
            {
                if (count == crafteable.Count) break;

                item.GetComponent<UIRecipe>().Load(crafteable[count]);
                count++;
            }

            // Index into navigationList of the button for the loaded category. It stays 0 for Misc
            // and for any value not listed below, and such values also leave the title unchanged.
            var navigationSelector = 0;
            switch ((Categories)category)
            {
                case Categories.Misc: name.text = InternationalizationManager.GetString("misc", 0); break;
                case Categories.Accessories: name.text = InternationalizationManager.GetString("accessories", 0); navigationSelector = 1; break;

                case Categories.Weapon: name.text = InternationalizationManager.GetString("weapon-essence", 0); navigationSelector = 3; break;

                // Armor and helmet titles join two localized words with a space, such as the word
                // for robe followed by the word for armors.
                case Categories.ArmorRobe: name.text = InternationalizationManager.GetString("robe", 0) + " " + InternationalizationManager.GetString("armors", 0); navigationSelector = 5; break;
                case Categories.ArmorLight: name.text = InternationalizationManager.GetString("light", 0) + " " + InternationalizationManager.GetString("armors", 0); navigationSelector = 6; break;
                case Categories.ArmorHeavy: name.text = InternationalizationManager.GetString("heavy", 0) + " " + InternationalizationManager.GetString("armors", 0); navigationSelector = 7; break;

                case Categories.HelmetRobe: name.text = InternationalizationManager.GetString("robe", 0) + " " + InternationalizationManager.GetString("helmets", 0); navigationSelector = 9; break;
                case Categories.HelmetLight: name.text = InternationalizationManager.GetString("light", 0) + " " + InternationalizationManager.GetString("helmets", 0); navigationSelector = 10; break;
                case Categories.HelmetHeavy: name.text = InternationalizationManager.GetString("heavy", 0) + " " + InternationalizationManager.GetString("helmets", 0); navigationSelector = 11; break;

                // All three potion categories share one title and differ only in the button they
                // select.
                case Categories.PotionRecovery: name.text = InternationalizationManager.GetString("potions", 0); navigationSelector = 13; break;
                case Categories.PotionBuff: name.text = InternationalizationManager.GetString("potions", 0); navigationSelector = 14; break;
                case Categories.PotionFlasks: name.text = InternationalizationManager.GetString("potions", 0); navigationSelector = 15; break;

                case Categories.CookingFood: name.text = InternationalizationManager.GetString("Food", 0); navigationSelector = 17; break;
                case Categories.CookingDrink: name.text = InternationalizationManager.GetString("Drink", 0); navigationSelector = 18; break;

                case Categories.Farm: name.text = InternationalizationManager.GetString("farm", 0); navigationSelector = 19; break;
                case Categories.Mill: name.text = InternationalizationManager.GetString("mill", 0); navigationSelector = 20; break;
                case Categories.Furnace: name.text = InternationalizationManager.GetString("furnace", 0); navigationSelector = 21; break;
            }

            // Activates the button's parent and grandparent so a collapsed group is visible before
            // Select runs. Navigation is rebuilt after this, so the newly shown buttons count as
            // active in the hierarchy.
            navigationList[navigationSelector].transform.parent.gameObject.SetActive(true);
            navigationList[navigationSelector].transform.parent.parent.gameObject.SetActive(true);
            navigationList[navigationSelector].Select();

            UpdateNavigation();
            // Forces the layout of the first button's container to update now that groups may have
            // opened.
            Rebuilder.Rebuild((RectTransform)navigationList[0].transform.parent);
        }

        private void OnDisable()
        {
            // Collapses the groups holding the buttons Load uses for Weapon, ArmorRobe,
            // HelmetRobe, PotionRecovery and CookingFood.
            navigationList[3].transform.parent.gameObject.SetActive(false);
            navigationList[5].transform.parent.gameObject.SetActive(false);
            navigationList[9].transform.parent.gameObject.SetActive(false);
            navigationList[13].transform.parent.gameObject.SetActive(false);
            navigationList[17].transform.parent.gameObject.SetActive(false);
        }
        #endregion
    }
}
