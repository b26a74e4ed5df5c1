/*
 * Lets a client ask the server to drop an item at this object's position. RequestDrop sends a
 * command, and the server looks the id up in GlobalItemManager. LootRoutine then instantiates a
 * coin or generic item prefab, stamps it with the id and power, resets its loot magnet timer and
 * spawns it for all clients.
 */
using Mirror;
using Project.Framework.Items;
using Dravirel.Item;
using Dravirel.Items;
using UnityEngine;
using Random = System.Random;


namespace Dravirel.Utils
{
    using ItemEntity = Project.Framework.Items.ItemEntity;
    public class ItemDropper : NetworkBehaviour
    {
        
        
        public int ItemMagnet { get; private set; }

        public void RequestDrop(string itemId, int power)
        {
            CmdRequestDrop(itemId, power);
        }

        [Command]
        public void CmdRequestDrop(string itemId, int power)
        {
            // An unknown id yields null, and the request is dropped without a spawn.
            var data = GlobalItemManager.Get(itemId);

            if (data != null)
            {
                LootRoutine(data, power);
            }
        }

        public void LootRoutine(Item.Scriptable.Item data, int power)
        {
            GameObject prop = null;

            // The three coin ids each have their own prefab; every other id uses the generic item
            // prefab, which is told its id through ItemEntity.
            if (data.ID.Equals("copper_coin"))
            {
                prop = Instantiate(Item.GlobalItemManager.copperCoinPrefab, transform.position, Quaternion.identity);
            }
            else if (data.ID.Equals("silver_coin"))
            {
                prop = Instantiate(Item.GlobalItemManager.silverCoinPrefab, transform.position, Quaternion.identity);
            }
            else if (data.ID.Equals("gold_coin"))
            {
                prop = Instantiate(Item.GlobalItemManager.goldCoinPrefab, transform.position, Quaternion.identity);
            }
            else
            {
                prop = Instantiate(Item.GlobalItemManager.itemPrefab, transform.position, Quaternion.identity);
            }
            
            prop.GetComponent<ItemEntity>().id = data.ID;
            prop.GetComponent<ItemEntity>().power = power;
            var lootMagnet = prop.GetComponent<LootMagnet>();
            // The fresh drop gets the magnet's post-drop collection delay instead of whatever
            // value the prefab carried.
            lootMagnet.timeToCollect = lootMagnet.timeToCollectAfterDrop;
            // Id, power and magnet timing are all set before Spawn, so the object is complete when
            // it is networked.
            NetworkServer.Spawn(prop);
        }
    }
}
