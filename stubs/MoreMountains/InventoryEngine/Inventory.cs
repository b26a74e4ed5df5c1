// Stand-in for MoreMountains.InventoryEngine: the namespace and the Inventory class the game imports (it keeps its own inventory); item quantities by id.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
    public class Inventory : MonoBehaviour
    {
        public Dictionary<string, int> Content = new Dictionary<string, int>();

        public bool AddItem(string itemID, int quantity)
        {
            if (quantity <= 0) return false;
            Content.TryGetValue(itemID, out var have);
            Content[itemID] = have + quantity;
            return true;
        }

        public bool RemoveItem(string itemID, int quantity)
        {
            if (!Content.TryGetValue(itemID, out var have) || have < quantity) return false;
            if (have == quantity) Content.Remove(itemID); else Content[itemID] = have - quantity;
            return true;
        }
    }
}
