/*
 * Runs crafting jobs as coroutines on this component, one job per CraftableContainer passed to
 * CraftAll. Each job repeats a timed cycle: it starts a countdown bar, waits the recipe's time in
 * real seconds, subtracts one output batch from the amount left and refreshes the slot. Once
 * nothing is left, it clears the slot and resets the container. Awake points every listed
 * container back at this queue, and ReRun stops the tracked jobs and empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.Crafting;
using Dravirel.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Framework.Crafting {
    public class CraftingQueue : MonoBehaviour {

        public List<CraftableContainer> crafts = new List<CraftableContainer>();

        public Inventory inventory;
        public InventoryManipulator inventoryManipulator;

        private readonly List<Coroutine> craftRoutines = new List<Coroutine>();

        public void Awake() {
            crafts.ForEach(c => { c.queue = this; });
        }

        public void CraftAll(CraftableContainer container) {
            // Keeps the Coroutine handle so that ReRun can stop this job later.
            craftRoutines.Add(StartCoroutine(CraftRoutine(container)));
        }

        public void ReRun() {
            StopCoroutine("CraftRoutine");
            foreach (var routine in craftRoutines) {
                if (routine != null) StopCoroutine(routine);
            }
            craftRoutines.Clear();
        }

        private IEnumerator CraftRoutine(CraftableContainer container) {
            var craftable = container.info;

            Debug.Log(craftable.amount);
            // Example: amount 5 with output 2 runs three cycles, leaving 3, then 1, then -1, which
            // ends the loop.
            while (craftable.amount > 0) {
                StartCoroutine(CraftProgressBar(craftable.recipe.time, container.slot.progress));
                yield return new WaitForSecondsRealtime(craftable.recipe.time);
				craftable.amount -= craftable.recipe.output.amount;
                container.slot.LoadItem(craftable);
            }
            container.slot.UnloadItem();
            container.info = new Craftable();
            container.working = false;
        }

        private IEnumerator CraftProgressBar(int time, Image progress) {
            progress.fillAmount = 1;
            // Drains the bar in equal steps, one per second: time 4 gives 0.75, 0.5, 0.25 and 0,
            // while time 0 skips the loop and leaves the bar full.
            for (int i = 0; i < time; i++) {
                progress.fillAmount -= ((float)1 / (float)time);
                yield return new WaitForSeconds(1);
            }
        }
    }
}
