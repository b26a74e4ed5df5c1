/*
 * A clickable recipe button that shows the output's icon and a blocked overlay. Each frame it
 * looks up the player inventory until one exists, then checks every input against the amount the
 * inventory holds. The public invoker methods raise the matching RecipeEvent with this recipe and
 * show or hide the item tooltip for the output item. A right click also makes this the selected
 * object and starts crafting through the crafting controller.
 */
using UnityEngine;
using UnityEngine.UI;
using Dravirel.Items;
using Dravirel.RPG;
using Dravirel.Inventory;
using PyxItem = Dravirel.Scriptable.Item;
using Dravirel.UI.Tooltips;
using TMPro;
using Dravirel.UI.Controllers;
using Dravirel.Scriptable;
using UnityEngine.EventSystems;
using Dravirel.UI.Crafting;
using Project.Framework.Crafting;
using PlayerInventory = Dravirel.Inventory.PlayerInventory;

namespace Dravirel.UI.Visualizers
{
    public class Recipe_Slot : MonoBehaviour
    {
        public Recipe recipe;
        public Image icon;
        public GameObject blocked;
        public Doozy.Engine.UI.UIButton uIButton;

        public RecipeEvent RightClicked = new RecipeEvent();
        public RecipeEvent DoubleClicked = new RecipeEvent();
        public RecipeEvent OnSelected = new RecipeEvent();
        public RecipeEvent OnDeselected = new RecipeEvent();
        public RecipeEvent OnHold = new RecipeEvent();
        public RecipeEvent OnRelease = new RecipeEvent();
        public RecipeEvent OnMouseEnter = new RecipeEvent();
        public RecipeEvent OnMouseExit = new RecipeEvent();
        public RecipeEvent OnActionOne = new RecipeEvent();
        public RecipeEvent OnActionTwo = new RecipeEvent();
        public RecipeEvent OnActionThree = new RecipeEvent();

        private PlayerInventory inventory;

        private void Start()
        {
            if (recipe != null)
            {
                // recipe.output.item must be set. The icon is set again in every Update.
                icon.sprite = recipe.output.item.sprite;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // The inventory singleton may not exist yet, so the slot retries on each frame and
            // skips the rest of Update until it does.
            if (inventory == null)
            {
                inventory = PlayerInventory.Instance;

                if (inventory == null)
                {
                    return;
                }
            }

            if (recipe != null)
            {
                icon.sprite = recipe.output.item.sprite;

                bool blck = false;

                // Stops at the first input the inventory lacks: an input that needs 3 while
                // GeneralHas returns 2 blocks the slot. The overlay shows only when some input is
                // short.
                foreach (RecipeInput inp in recipe.input)
                {
                    if (inventory.GeneralHas(inp.item) < inp.amount)
                    {
                        blck = true;

                        break;
                    }
                }

                // With no recipe assigned, the overlay keeps its last state.
                blocked.SetActive(blck);
            }

        }

        /// <summary>
        /// Hiding the tooltip on disable means a slot switched off while hovered does not leave the
        /// tooltip open, and OnMouseExit listeners still fire.
        /// </summary>
        private void OnDisable()
        {
            OnMouseExitInvoker();
        }

        /// <summary>
        /// Listeners hear the right click first. Then the EventSystem selection moves to this slot,
        /// OnSelected fires, and crafting starts.
        /// </summary>
        public void OnRightClickInvoker()
        {
            RightClicked.Invoke(recipe); 
            EventSystem.current.SetSelectedGameObject(gameObject);
            OnSelected.Invoke(recipe);
            UIController_Crafting.Instance.StartCraft();
        }

        public void OnSelectedInvoker()
        {
            Tooltip_Item.Instance.ShowBase(recipe.output.item, this.gameObject);
            OnSelected.Invoke(recipe);
        }

        public void OnDeselectInvoker()
        {
            Tooltip_Item.Instance.Hide();
            OnDeselected.Invoke(recipe);
        }

        public void OnMouseEnterInvoker()
        {
            Tooltip_Item.Instance.ShowBase(recipe.output.item, this.gameObject);
            OnMouseEnter.Invoke(recipe);
        }

        public void OnMouseExitInvoker()
        {
            Tooltip_Item.Instance.Hide();
            OnMouseExit.Invoke(recipe);
        }
    }
}
