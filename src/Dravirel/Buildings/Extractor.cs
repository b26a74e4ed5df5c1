/*
 * A building that accumulates an item count over time and hands it to the player's inventory.
 * While it is enabled, a coroutine adds amount every cooldown seconds after a five-second delay,
 * and disabling it resets the count to zero. The LoadComplete message restores the saved count for
 * this extractor's key and allows saving. SaveMisc, called each frame by the container and after
 * every pickup, writes the count back to the save cache.
 */
using System.Collections;
using System.Collections.Generic;
using com.ootii.Messages;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.UI.Inventory;
using UnityEngine;

namespace Dravirel.Buildings
{
    public class Extractor : Building
    {
        [Header("Generation")] 
        public Item.Scriptable.Item Item;
        
        [Header("State")]
        public int currentAmount;
        public float cooldown = 2f;
        public int amount = 1;
        bool loaded;

        private void Awake()
        {
            MessageDispatcher.AddListener("LoadComplete", GetCurrentAmount);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("LoadComplete", GetCurrentAmount);
        }
        void OnEnable()
        {
            // Stopping by name first leaves a single running routine when the object is enabled
            // again.
            StopCoroutine("ExtractorRoutine");
            StartCoroutine("ExtractorRoutine");
        }

        void GetCurrentAmount(IMessage message)
        {
            if (NoyahSave.Instance != null)
            {
                if (NoyahSave.Instance.miscCache != null)
                {
                    if (NoyahSave.Instance.miscCache.extractorsState.ContainsKey(BuildUURI()))
                    {
                        currentAmount = NoyahSave.Instance.miscCache.extractorsState[BuildUURI()];
                    }
                }
            }

            loaded = true;
        }

        void OnDisable()
        {
            // The count is not restored on the next enable; it starts from zero unless another
            // LoadComplete message arrives.
            currentAmount = 0;
            StopCoroutine("ExtractorRoutine");
        }

        IEnumerator ExtractorRoutine()
        {
            yield return new WaitForSeconds(5);
            while (true)
            {
                // With cooldown 2 and amount 1, the count reaches 1 at seven seconds after enable,
                // 2 at nine, and so on.
                yield return new WaitForSeconds(cooldown);
                currentAmount += amount;    
            }
        }

        public override void SaveMisc()
        {
            if (NoyahSave.Instance != null)
            {
                // Until the saved count has been read, saving is skipped, so a start-up count of
                // zero does not overwrite the stored value.
                if (loaded == false || NoyahSave.Instance.miscCache == null)
                {
                    return;
                }
                
                if (NoyahSave.Instance.miscCache.extractorsState.ContainsKey(BuildUURI()))
                {
                    NoyahSave.Instance.miscCache.extractorsState[BuildUURI()] = currentAmount;
                }
                else
                {
                    NoyahSave.Instance.miscCache.extractorsState.Add(BuildUURI(), currentAmount);
                }
            }
        }

        public void GetItem()
        {
            int currentCachedAmount = currentAmount;
            
            if (currentCachedAmount == 0) return;

            // The inventory call's return is subtracted from the count, so a partial add leaves
            // the rest stored. For example, with 10 stored and 6 returned, 4 remain and the
            // notification shows 6.
            currentAmount -= PlayerInventory.Instance.AddItemByID(Item.ID, currentAmount);

            int itemDelta = currentCachedAmount - currentAmount;
            if (itemDelta > 0)
            {
                ItemInstance instance = new ItemInstance(Item, Rarity.Common);
                InventoryNotificator.Instance.Notify(instance, itemDelta);
            }
            
            // Writes the reduced count to the cache at once rather than waiting for the
            // container's next save pass.
            SaveMisc();
        }
    }
}
