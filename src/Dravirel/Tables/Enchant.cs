/*
 * Declares the enchant stone data, an item paired with a chance multiplier, and an Enchant
 * component with a static Instance field.
 */
using Dravirel.Inventory;
using Dravirel.Item.Scriptable;
using UnityEngine;
using UnityEngine.UI;
using Project.Framework;
using Dravirel.UI;
using Items = Dravirel.Item;
using Quaternion = UnityEngine.Quaternion;
using Task = System.Threading.Tasks.Task;

namespace Dravirel.Tables
{
    using Items = Dravirel.Item;
    [System.Serializable]
    public class EnchantStone
    {
        public Items.Scriptable.Item item;
        public float chanceMultiplier;
    }
    
    public class Enchant : MonoBehaviour
    {
        public static Enchant Instance;
    }
}
