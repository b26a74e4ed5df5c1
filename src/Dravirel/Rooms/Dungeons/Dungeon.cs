/*
 * Each dungeon room component ties its RoomData to a RoomCluster. In Awake it subscribes to the
 * room's join event and to the cluster manager's init and client-start events, and it registers
 * with DungeonManager. When a cluster whose id equals clusterId is initialised, the dungeon resets
 * its progress and keeps that cluster. The first join while that cluster is current spawns mobs
 * from the listed spawners, guarded by the cluster's spawn cache. On the server, Update copies
 * whether this dungeon's cluster is the current one into roomData.dungeonInProgress.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using MEC;
using Mirror;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using UnityEngine;

namespace Dravirel.Rooms.Dungeons
{
    public class Dungeon : MonoBehaviour
    {
        
        /// <summary>
        /// Yields an empty string rather than throwing while roomData is unset.
        /// </summary>
        public string RoomID => roomData == null ? "" : roomData.id;
        
        public RoomData roomData;
        public float maxProgress = 100f;
        
        public string clusterId;
        
        public RoomCluster cluster;
        public int currentClusterLevel;
        public List<DungeonSpawner> spawners = new List<DungeonSpawner>();

        [Header("Progress")] public bool progressable;
        public float currentProgress;

        /// <summary>
        /// Percent of maxProgress: 25 of 100 gives 25, and 30 of 120 also gives 25. DungeonGate
        /// treats 99 or more as complete.
        /// </summary>
        public float NormalizedProgress => currentProgress / maxProgress * 100f;

        public DungeonGate gate;
        
        [Header("Trash Mobs")] public bool shouldSpawnMobs;
        

        [Header("Entry point")]
        public Transform entryPoint;
        public Vector3 defaultPosition;

        private void Awake()
        {
            // The scene-authored entry position is captured once, so SetToDefaultPosition can undo
            // moves made by checkpoints.
            if (entryPoint != null)
            {
                defaultPosition = entryPoint.position;
            }
            // A RoomData must sit on the same GameObject, because the next line dereferences it
            // directly.
            roomData = GetComponent<RoomData>();
            roomData.OnAnyOneJoinRoom += OnRoomSpawn;
            RoomClusterManager.Instance.OnDungeonInit += OnDungeonInit;
            RoomClusterManager.Instance.OnDungeonStartClient += InstanceOnOnDungeonStartClient;
            DungeonManager.Instance.Register(this);

            if (gate != null)
            {
                // The gate reads progress and cluster state from this dungeon every frame and does
                // nothing until this link is made.
                gate.SetDungeon(this);
            }
        }

        private void InstanceOnOnDungeonStartClient(RoomCluster roomCluster)
        {
            SetToDefaultPosition();
        }

        public void SetToDefaultPosition()
        {
            if (entryPoint != null)
            {
                entryPoint.transform.position = defaultPosition.To2D();
            }
        }

        public void ChangeEntryPoint(Vector3 position)
        {
            entryPoint.transform.position = position.To2D();
        }

        /// <summary>
        /// Only the dungeon whose clusterId matches reacts, so an init event resets progress just
        /// for that cluster's rooms.
        /// </summary>
        private void OnDungeonInit(RoomCluster roomCluster)
        {
            if (roomCluster != null)
            {
                if (roomCluster.id == clusterId)
                {
                    currentProgress = 0;
                    cluster = roomCluster;
                }
            }
        }
        
        /// <summary>
        /// Mobs spawn only when the room id is not in the cluster's spawn cache. The id is then
        /// cached with a 7200 lifetime argument. RoomCluster.Init clears the cache, so a fresh run
        /// spawns again.
        /// </summary>
        private void OnRoomSpawn()
        {
            if (cluster != null)
            {
                if (RoomClusterManager.Instance.currentCluster != null)
                {
                    // Joining a room whose cluster is not the running one spawns nothing.
                    if (cluster.id == RoomClusterManager.Instance.currentCluster.id)
                    {
                        if (!cluster.spawnCache.IsOnCache(roomData.id))
                        {
                            SpawnMobs();
                            cluster.spawnCache.AddCache(roomData.id, roomData.id, 7200f);
                        }
                    }
                }
            }
        }

        private void SpawnMobs()
        {
            foreach (var spawner in spawners)
            {
                spawner.Spawn(this);
            }
        }

        private void Start()
        {
            
        }

        private void Update()
        {
            // Only the server sets this flag; clients keep whatever value they already have.
            if (NetworkServer.active)
            {
                if (cluster != null)
                {
                    if (RoomClusterManager.Instance.currentCluster != null)
                    {
                        roomData.dungeonInProgress = cluster.id == RoomClusterManager.Instance.currentCluster.id;
                    }
                    else
                    {
                        roomData.dungeonInProgress = false;
                    }
                }
                else
                {
                    roomData.dungeonInProgress = false;
                }

            }

        }
        
        public void Init(UnityEngine.Object parameters)
        {
            
        }

        public void RespawnMobs()
        {
            
        }

        public void RespawnTreasures()
        {
        
        }

        public void RespawnTraps()
        {
        
        }
    }
    
    
    public enum DungeonMobType
    {
        Trash,
        Elite,
        Miniboss,
        Boss
    }

    [Serializable]
    public class DungeonMobPreset
    {
        public int trashMobLevel = 12;
        public int eliteMobLevel = 15;
        public int miniBossLevel = 17;
        public int bossLevel = 20;
    }

    [Serializable]
    public class DungeonRecommendation
    {
        public int level;
        public int tier;
    }

    [Serializable]
    public class DungeonAffixContainer
    {
        public List<DungeonAffix> affixes = new List<DungeonAffix>();
    }
}
