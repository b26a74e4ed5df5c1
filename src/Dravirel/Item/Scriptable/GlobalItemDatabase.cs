/*
 * Asset listing item definitions; Slot's bucket logic searches it by ID for the item to add.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Item.Scriptable
{
    [CreateAssetMenu(fileName = "new GlobalItemDatabase", menuName = "GlobalItemDatabase")]
    public class GlobalItemDatabase : ScriptableObject
    {
        public List<Item> items = new List<Item>();
    }
}
