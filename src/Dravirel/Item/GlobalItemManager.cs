/*
 * Keeps a process-wide lookup from item ID to item asset, plus the prefabs that loot spawning
 * instantiates. LoadDatabase fills the lookup and Get reads it. Reset swaps in an empty
 * dictionary, so a load after Reset starts fresh. A second load without Reset only adds IDs that
 * are not yet present.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Item
{
    public static class GlobalItemManager
    {
        /// <summary>
        /// Shared by every caller in the process; Reset replaces this instance rather than clearing
        /// it.
        /// </summary>
        public static Dictionary<string, Item.Scriptable.Item> items = new Dictionary<string, Item.Scriptable.Item>();

        public static GameObject itemPrefab;

        public static GameObject copperCoinPrefab;
        
        public static GameObject goldCoinPrefab;
        
        public static GameObject silverCoinPrefab;
        
        public static void Reset() {
            items = new Dictionary<string, Scriptable.Item>();
        }

        /// <summary>
        /// Null entries are skipped silently. Entries with a null or empty ID, or with an ID
        /// already stored, are logged and left out, so the first item loaded with a given ID wins.
        /// </summary>
        public static void LoadDatabase(List<Item.Scriptable.Item> itemList) {
            foreach(Item.Scriptable.Item item in itemList) {
                if (item != null) {
                    if (item.ID != null) {
                        if (!item.ID.Equals("")) {
                            if (!items.ContainsKey(item.ID)) {
                                items.Add(item.ID, item);
                            }
                            else {
                                Debug.Log(string.Format("<size='18'>Duplicate BUFF ID on: {0} || The {1} already has this ID </size>", item, items[item.ID]));
                            }
                        }
                        else {
                            Debug.Log(string.Format("<size='18'>BUFF: {0} has an invalid ID</size>", item));
                        }
                    }
                    else {
                        Debug.Log(string.Format("<size='18'>BUFF: {0} has an invalid ID</size>", item));
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown key instead of throwing. A null key still throws from
        /// ContainsKey.
        /// </summary>
        public static Item.Scriptable.Item Get(string key) {
            if (items.ContainsKey(key)) {
                return items[key];
            }
            return null;
        }
    }
}
