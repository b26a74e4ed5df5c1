/*
 * A trigger that, when a player collider with authority over its Stats enters, moves its dungeon's
 * entry point to the trigger's position until SetToDefaultPosition puts it back.
 */
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Rooms.Dungeons
{
    public class DungeonCheckpoint : MonoBehaviour
    {
        public Dungeon dungeon;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                var stats = other.GetComponent<Stats>();
                if (stats != null && stats.hasAuthority)
                {
                    dungeon.ChangeEntryPoint(transform.position);
                }
            }
        }
    }
}
