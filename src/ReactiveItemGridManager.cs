/*
 * Keeps a slot grid in step with an inventory by reloading every slot from the item list in a
 * coroutine that spreads the work over frames. Update restarts the pass whenever the running flag
 * is false, so the grid refreshes continuously while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.Inventory;
using Dravirel.UI;
using UnityEngine;

public class ReactiveItemGridManager : MonoBehaviour
{
    public ItemGridItemSlotProvider grid;
    public Inventory inventory;

    public bool running = false;
    
    private void Update()
    {
        if (!running)
        {
            StopCoroutine(nameof(ReactiveRoutine));
            StartCoroutine(nameof(ReactiveRoutine));
        }
    }

    private void OnEnable()
    {
        StartCoroutine(nameof(ReactiveRoutine));
    }

    private void OnDisable()
    {
        StopCoroutine(nameof(ReactiveRoutine));
        running = false;
    }
    
    private IEnumerator ReactiveRoutine()
    {
        running = true;
        var items = inventory.items;
        var slots = grid.itemSlots;

        for (int i=0; i<slots.Count; i++)
        {
            if (i < items.Count)
            {
                slots[i].UnloadItem(false);
                slots[i].LoadItem(items[i]);
            }
            else
            {
                slots[i].UnloadItem(false);
            }

            // Yields after slots 10, 20 and so on; 25 slots take three frames, covering 0 to 10,
            // then 11 to 20, then 21 to 24.
            float slotIndex = i;
            if (slotIndex > 0 && slotIndex % 10 == 0)
            {
                yield return null;
            }
        }
        running = false;
    }
}
