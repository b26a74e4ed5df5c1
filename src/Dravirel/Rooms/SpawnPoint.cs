/*
 * Marks an arrival position keyed by the id of the room the traveler comes from.
 */
using UnityEngine;

namespace Dravirel.Rooms
{
    public class SpawnPoint : MonoBehaviour
    {
        public string whereItComesFrom = "none";
    }
}
