/*
 * Links a spawned dungeon mob to its room, dungeon and room cluster. Init stores these links and
 * subscribes to the mob's death, which adds 15 to the dungeon's progress. Unless the mob has a
 * BossMarker, Init also schedules AddAffixes half a second later to apply the cluster's affixes
 * for the current level. On the server, Update destroys the mob across the network once its room
 * is unloaded, so Init must run before the first server Update.
 */
using DDebug;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.RPG.Enemies;
using UnityEngine;
using Mirror;

public class DungeonMobController : MonoBehaviour
{
        private RoomData currentRoom;
        private Dungeon currentDungeon;
        private RoomCluster currentCluster;
        
        /// <summary>
        /// Mobs with a BossMarker never reach AddAffixes, so this flag only filters affixes for
        /// mobs that lack the marker.
        /// </summary>
        public bool isBoss = false;

        private EnemyHealth _health = null;

        public void Init(RoomData roomData, Dungeon dungeon, RoomCluster cluster)
        {
                _health = GetComponent<EnemyHealth>();
                currentRoom = roomData;
                currentDungeon = dungeon;
                currentCluster = cluster;
                
                if(_health != null)
                {
                        // Without an EnemyHealth component, death never adds dungeon progress.
                        _health.OnDeath += HealthOnOnDeath;
                }

                if (GetComponent<BossMarker>() == null)
                {
                        // Invoke calls the method by name after 0.5 seconds, so renaming
                        // AddAffixes would silently stop affixes from being applied.
                        Invoke("AddAffixes", 0.5f);
                }
        }


	private void AddAffixes()
	{
		if (currentCluster.HasAffixOnThisLevel())
		{
			foreach (DungeonAffix affix in currentCluster.GetAffixesOnLevel().affixes)
			{
				try
				{
					// On a boss, each non-boss affix is skipped, while boss affixes later in the
					// list are still applied.
					if (!affix.isBoss && isBoss)
						continue;

					// Each affix runs inside its own try, so one that throws is logged and the
					// rest are still applied.
					affix.Decorate(gameObject);
				}
				catch (System.Exception ex)
				{
					Debug.LogError(ex);
				}
			}
		}
	}

        private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
        {
                // The health values passed in are ignored; each death adds a flat 15.
                currentDungeon.currentProgress += 15;
        }

        private void Update()
        {
                if (NetworkServer.active)
                {
                        if (!currentRoom.isLoaded)
                        {
                                // Runs only while a server is active, and removes the mob for all
                                // clients.
                                NetworkServer.Destroy(gameObject);
                        }
                }
        }
}
