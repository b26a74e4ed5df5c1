// Stand-in for MoreMountains.InventoryEngine: the namespace the game imports (the game's own inventory is used); an item's id and quantity.
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
    public class InventoryItem : ScriptableObject
    {
        public string ItemID;
        public int Quantity = 1;
    }
}
