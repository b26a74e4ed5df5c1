/*
 * On Awake it registers itself as the static Instance and passes the assigned item database's
 * items to GlobalItemManager.LoadDatabase, so the item manager is filled when the scene starts.
 */
using JetBrains.Annotations;
using Dravirel.Item.Scriptable;
using UnityEngine;
using System.Collections.Generic;
using Dravirel.Item;
using Debug = UnityEngine.Debug;

namespace Dravirel
{
    public class Database : MonoBehaviour
    {
        public static Database Instance;
        public GlobalItemDatabase ItemDatabase;
        public List<Item.Scriptable.Item> items = new List<Item.Scriptable.Item>();

        private void Awake()
        {
            #region Singleton 2.0

            Instance = this;

            #endregion

            // ItemDatabase must be assigned in the inspector, or this line throws before any item
            // is loaded.
            GlobalItemManager.LoadDatabase(ItemDatabase.items);
        }
    }
}
