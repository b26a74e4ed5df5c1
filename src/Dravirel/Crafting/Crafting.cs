/*
 * Drives a crafting panel: the player picks a recipe, sets a quantity and presses craft. For each
 * unit, the ingredients are consumed from the inventory, a loading bar fills over the recipe time,
 * and the output lands in an output slot. Start gathers the output slots and their bars from
 * outputGrid's children, matched by index. Stackable outputs keep filling the first slot chosen,
 * while non-stackable ones take a new free slot per unit. GetAll moves every filled output slot
 * into the inventory.
 */
using System.Collections;
using System.Collections.Generic;
using Project.Framework.Crafting;
using Dravirel.Item;
using Dravirel.Item.UI;
using Dravirel.Singletons;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Slot = Dravirel.Item.UI.Slot;

namespace Dravirel.Crafting
{
    public class Crafting : MonoBehaviour
    {
        List<Slot> outputSlot = new List<Slot>();
        List<Image> loadingBars = new List<Image>();

        public Recipe recipe;
        public bool craftable;

        public TMP_InputField quantity;
        public GameObject outputGrid;
        public GameObject ingredients;
        public GameObject categories;

        public UIItemDetails uiItemDetails;

        Item.Inventory inventory;

        void Awake()
        {
            // Registers itself on AccessUtility so other code can reach this panel.
            AccessUtility.crafting = this;
        }

        void Start()
        {
            inventory = AccessUtility.inventory;

            foreach(Transform slot in outputGrid.transform)
            {
                outputSlot.Add(slot.gameObject.GetComponent<Slot>());
            }

            foreach(Transform slot in outputGrid.transform)
            {
                // Each output slot's fifth child must hold the Image used as its loading bar. Both
                // lists follow the same child order, so one index addresses a slot and its bar.
                loadingBars.Add(slot.GetChild(4).gameObject.GetComponent<Image>());
            }
        }

        public void Craft()
        {
            bool crafter = false;
            GameObject selected = EventSystem.current.currentSelectedGameObject;
            // Crafting starts only when the current UI selection is a recipe entry or an
            // ingredient slot.
            crafter |= selected.GetComponent<Game.Crafting.UIRecipe>() != null;
            crafter |= selected.GetComponent<Game.Crafting.CraftingSlot>() != null;

            if (recipe != null && craftable && FindCraftSlot() != -1  && crafter)
            {
                // The quantity text must parse as an integer; the field is reset to 1 once
                // crafting has started.
                int q = int.Parse(quantity.text);
                StartCoroutine(Craft(q, recipe));
                quantity.text = "1";
            }
        }

        private IEnumerator Craft(int quantity, Recipe recipe)
        {
            Slot slot = null;
            int count = 0;
            int index = 0;

            while(count < quantity)
            {
                bool craft = true;

                foreach(RecipeInput i in recipe.input)
                {
                    // Every input must be held in full. A single short input stops this unit and
                    // all the remaining ones.
                    craft &= i.amount <= inventory.Search(i.item);
                }

                if (!craft)
                {
                    break;
                }

                // Stackable output picks a slot only for the first unit and stacks later units
                // into it. Example: quantity 3 of a stackable item ends as one slot holding 3,
                // while a non-stackable item fills three slots or stops early when none is free.
                if(count == 0 || !recipe.output.item.stackable)
                {
                    index = FindCraftSlot();
                    if(index == -1)
                    {
                        break;
                    }

                    slot = outputSlot[index];
                }

                foreach(RecipeInput i in recipe.input)
                {
                    inventory.Consume(i.item, i.amount);
                }

                // Uses the recipe field rather than the parameter, so the ingredient panel shows
                // whatever recipe is currently selected.
                LoadSlots(this.recipe);

                Button button = slot.gameObject.GetComponent<Button>();

                float counter = 0;
                
                // Advances 0.1 s per tick, filling the bar by counter/time; for a recipe time of 1
                // this takes about ten ticks.
                while(counter <= recipe.time)
                {
                    counter += 0.1f;
                    loadingBars[index].fillAmount = counter / recipe.time;
                    // An empty slot shows the output sprite at half alpha and has its button
                    // disabled. The disabled button also stops FindCraftSlot from picking this
                    // slot while the unit is in progress.
                    if(slot.itemSprite.sprite == null)
                    {
                        slot.itemSprite.gameObject.SetActive(true);
                        slot.itemSprite.sprite = recipe.output.item.sprite;
                        slot.itemSprite.color = new Color(slot.itemSprite.color.r, slot.itemSprite.color.g, slot.itemSprite.color.b, 0.5f);
                        button.interactable = false;
                    }
                    
                    yield return new WaitForSeconds(0.1f);
                }

                // The first unit assigns a new entity with amount 1; later units only increment
                // the amount.
                if(slot.amount == 0)
                {
                    slot.Assign(new ItemEntity(recipe.output.item), 1);
                }
                else
                {
                    slot.amount++;
                }

                button.interactable = true;
                count++;
                loadingBars[index].fillAmount = 0;
            }
        }

        int FindCraftSlot()
        {
            int i = 0;
            foreach (Slot slot in outputSlot)
            {
                // A slot is free when it has no item and its button is interactable, so slots
                // still crafting are skipped.
                if(slot.item == null && slot.gameObject.GetComponent<Button>().interactable)
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        public void LoadSlots(Recipe recipe)
        {
            foreach (Transform context in ingredients.transform)
            {
                context.gameObject.GetComponent<Game.Crafting.CraftingSlot>().Clean();
            }

            int i = 0;
            foreach (RecipeInput recipeInput in recipe.input)
            {
                // The ingredients panel must have at least as many children as the recipe has
                // inputs.
                ingredients.transform.GetChild(i).GetComponent<Game.Crafting.CraftingSlot>().Assing(recipeInput.item, recipeInput.amount);
                i++;
            }
        }

        public void GetAll()
        {
          foreach(Transform transform in outputGrid.transform)
          {
              Slot slot = transform.gameObject.GetComponent<Slot>();
              if(slot.item != null)
              {
                  inventory.Put(slot,true);
              }
          }
        }

        public void Clean()
        {
            craftable = false;
            recipe = null;
            uiItemDetails.Clean();
        }
    }
}
