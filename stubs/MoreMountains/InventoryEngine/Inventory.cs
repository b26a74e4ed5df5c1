// Stand-in for MoreMountains.InventoryEngine: only the Inventory class that src/ imports statically (LotDetector.cs); the game keeps its own inventory.
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
    public class Inventory : MonoBehaviour
    {
    }
}
