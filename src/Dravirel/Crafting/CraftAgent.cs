/*
 * Queues crafts of a recipe into CraftingQueue containers after checking that the inventory holds
 * every input. AddOnQueue starts one coroutine, which launches a separate check-and-queue routine
 * for each requested unit, spaced 0.25 real seconds apart. For amount 3, the routines start at 0,
 * 0.25 and 0.5 s. Each routine either adds the output amount to the container already holding this
 * recipe, or claims the first empty slot, fills it and starts it.
 */
using System.Collections;
using System.Collections.Generic;
using Project.Framework.Crafting;
using UnityEngine;
using Dravirel.UI;
using Dravirel.UI.Crafting;

namespace Dravirel.Crafting
{
    public class CraftAgent : MonoBehaviour
    {
        public CraftingQueue queue;
        public Inventory.Inventory inventory;

        /// <summary>
        /// Totals the bag's count of an item. It is created in Awake, so AddOnQueue must not run
        /// before Awake.
        /// </summary>
        Inventory.IItemCounter _itemCounter;

        public void Awake()
        {
            _itemCounter = new Inventory.InventoryItemCounter();
        }

        public void AddOnQueue(Recipe recipe, int amount)
        {
            StartCoroutine(PreAddRoutine(recipe,amount));
        }

        public IEnumerator PreAddRoutine(Recipe recipe, int amount)
        {
            for (int i = 0; i < amount; i++)
            {
                StartCoroutine(AddOnQueueRoutine(recipe));
                // A realtime wait keeps the spacing even when Time.timeScale is slowed or zero.
                yield return new WaitForSecondsRealtime(0.25f);
            }
        }

        public IEnumerator AddOnQueueRoutine(Recipe recipe)
        {
            bool canCraft = true;
            for (int i = 0; i < recipe.input.Count; i++)
            {
                // An input blocks crafting when the bag holds less than its amount: the bag's count
                // of its item named as the input's title (the bag holds the chunk world's items).
                var held = inventory.items.Find(c => c.item != null && c.item.name == recipe.input[i].item.defaultTitle);
                if(held == null || _itemCounter.Count(held.item, inventory.items) < recipe.input[i].amount)
                {
                    canCraft = false;
                }
                // Yields one frame per input, so a recipe with three inputs is checked over three
                // frames and the inventory can change in between.
                yield return null;
            }
            if (canCraft)
            {
                Debug.Log("Pode craftar");
                // A container that already holds this recipe is reused: its amount grows by the
                // output amount, and Run only starts crafting if the container isn't already
                // working.
                CraftableContainer container = queue.crafts.Find(c => c.info.recipe == recipe);
                if (container == null)
                {
                    // This branch runs only when no container holds the recipe; if no slot is
                    // empty, the request is dropped with a log.
                    CraftableContainer containerEmpty = queue.crafts.Find(c => c.slot.isEmpty == true);
                    if (containerEmpty != null)
                    {
                        containerEmpty.info.amount = recipe.output.amount;
                        containerEmpty.info.recipe = recipe;
                        // The crafting time is set to 10 for every recipe here, rather than read
                        // from the recipe.
                        containerEmpty.info.time = 10f;

                        containerEmpty.slot.LoadItem(containerEmpty.info);
                        containerEmpty.Run();
                    }
                    else
                    {
                        Debug.Log("CraftQueueTaCheia");
                    }
                }
                else
                {
                    container.info.amount += recipe.output.amount;
                    container.slot.LoadItem(container.info);
                    container.Run();
                }
            }
            else
            {
                Debug.Log("Não pode craftar");
            }
        }
    }
}
