/*
 * Declares a networked behaviour with no members of its own.
 */
using Mirror;
using Dravirel.Inventory;
using UnityEngine;

namespace Dravirel.Economy
{
    public class NetworkLootBag : NetworkBehaviour
    {
        
    }
}
