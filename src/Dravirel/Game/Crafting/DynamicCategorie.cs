/*
 * Locks or unlocks one crafting category button each time it is enabled, based on the player's
 * area flags, and shows a lock overlay when it is locked. After the button's interactable state
 * changes, it asks CategorySelector to rebuild navigation so locked buttons drop out of the
 * up/down chain. Open toggles the button's child group.
 */
using Dravirel.Buff;
using Dravirel.Combat;
using Dravirel.Misc;
using Dravirel.Singletons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.Game.Crafting
{
    public class DynamicCategorie : MonoBehaviour
    {
        #region fields
        public GameObject children;
        public GameObject locker;
        public string uiCategory;
        Button button;

        public CategorySelector CategorySelector;
        #endregion

        #region update
        /// <summary>
        /// Needs a Button on the same object and an assigned CategorySelector, or Awake throws.
        /// </summary>
        void Awake()
        {
            button = GetComponent<Button>();
            CategorySelector.UpdateNavigation();
        }

        private void OnEnable()
        {
            bool isUnlocked = false;
            // Each named area maps to its flag on PlayerManager.unit. An unrecognized name leaves
            // the button locked.
            switch (uiCategory)
            {
                case "Anvil":
                    if (PlayerManager.unit.anvilArea)
                    {
                        isUnlocked = true;
                    }
                    break;
                case "Alchemy":
                    if (PlayerManager.unit.alchemyArea)
                    {
                        isUnlocked = true;
                    }
                    break;
                case "Cooking":
                    if (PlayerManager.unit.cookingArea)
                    {
                        isUnlocked = true;
                    }
                    break;
                case "Farm":
                    if (PlayerManager.unit.farmArea)
                    {
                        isUnlocked = true;
                    }
                    break;
                case "Mill":
                    if (PlayerManager.unit.millArea)
                    {
                        isUnlocked = true;
                    }
                    break;
                case "Furnace":
                    if (PlayerManager.unit.furnaceArea)
                    {
                        isUnlocked = true;
                    }
                    break;
                case "":
                    isUnlocked = true;
                    break;
                default:
                    break;
            }

            button.interactable = isUnlocked;
            // The lock overlay is optional and shows whenever the button is not unlocked.
            if (locker != null) locker.SetActive(!isUnlocked);
            // Navigation has to be rebuilt after interactable changes, because UpdateNavigation
            // skips buttons that are not interactable.
            CategorySelector.UpdateNavigation();
        }

        public void Open()
        {
            if (children != null)
            {
                // Flips the group's own active flag, so each call opens a closed group or closes
                // an open one.
                children.SetActive(!children.activeSelf);
            }
        }
        #endregion
    }
}
