/*
 * Spawns amount enemies at this transform for a dungeon. The prefab is picked by cluster
 * difficulty (normal, heroic, mythic), falling back to the base prefab when the variant is unset.
 * Each instance gets an initialised DungeonMobController, has its EnemyStats level set from the
 * cluster's mob preset, and is spawned over Mirror. Any exception stops the remaining spawns of
 * the call and is only logged.
 */
using System;
using DG.Tweening;
using Dravirel.Rooms.Dungeons;
using UnityEngine;
using Mirror;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using UnityEngine.Serialization;

namespace Dravirel.Rooms.Dungeons
{
    public class DungeonSpawner : MonoBehaviour
    {
        public DungeonMobType mobType;
        public GameObject prefab;
        public GameObject heroicPrefab;
        public GameObject mythicPrefab;
        public int amount = 1;

        public void Spawn(Dungeon dungeon)
        {
            try
            {
                for (int i = 0; i < amount; i++)
                {
                    GameObject instancePrefab = null;
                    // dungeon.cluster is read directly here, so a null cluster throws and lands in
                    // the catch before anything is instantiated.
                    if (dungeon.cluster.IsNormal)
                    {
                        instancePrefab = prefab;
                    }else if (dungeon.cluster.IsHeroic)
                    {
                        instancePrefab = heroicPrefab;
                    }else if (dungeon.cluster.IsMythic)
                    {
                        instancePrefab = mythicPrefab;
                    }
                    else
                    {
                        instancePrefab = prefab;
                    }

                    if (instancePrefab == null)
                    {
                        instancePrefab = prefab;
                    }
                    
                    var enemy = Instantiate(instancePrefab, transform.position, Quaternion.identity);
                    // A controller already on the prefab is reused; otherwise one is added. Either
                    // way, each spawned enemy is initialised.
                    if (enemy.GetComponent<DungeonMobController>())
                    {
                        enemy.GetComponent<DungeonMobController>().Init(dungeon.roomData, dungeon, dungeon.cluster);
                    }
                    else
                    {
                        var mobController = enemy.AddComponent<DungeonMobController>();
                        mobController.Init(dungeon.roomData, dungeon, dungeon.cluster);
                    }

                    if (dungeon.cluster != null)
                    {
                        // Mythic adds twice the cluster level. For example, a preset trashMobLevel
                        // of 12 at cluster level 3 gives 12 + 6 = 18.
                        var level = dungeon.cluster.IsMythic ? dungeon.cluster.GetMobLevel(mobType) + dungeon.cluster.level * 2 : dungeon.cluster.GetMobLevel(mobType);
                        // The prefab needs EnemyStats; without it this throws and the loop stops.
                        enemy.GetComponent<EnemyStats>().SetLevel(level);
                    }

                   
                    
                    NetworkServer.Spawn(enemy);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            
        }
    }
}
