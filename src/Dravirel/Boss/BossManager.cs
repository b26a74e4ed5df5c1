/*
 * Runs boss fights on the server and mirrors their state to clients through synced fields. Boss
 * points register a spawn transform through AddBossSpawnPoint. StartBossFight first ends any fight
 * in progress, then spawns the forest boss prefab at that transform, records it, raises the fight
 * flag, spawns it on the network and notifies clients. StopBossFight and EndBossFight both reset
 * the state and destroy the boss, and differ only in which client call they send.
 */
using UnityEngine;
using Mirror;
using DebuggingEssentials;
using Dravirel.City;
using Dravirel.Helpers;
using UniRx;

namespace Dravirel.Boss
{
    public class BossManager : NetworkBehaviour
    {
        /// <summary>
        /// Set in Awake; the static console command and BossPoint registration reach the manager
        /// only through this field.
        /// </summary>
        public static BossManager Instance;

        /// <summary>
        /// Mirror copies these values from the server to every client.
        /// </summary>
        [SyncVar] public bool bossFightHappening;
        [SyncVar] public BossType currentBoss;
        [SyncVar] public float currentBossHp;
        [SyncVar] public float currentBossMaxHp;
        [SyncVar] public float normalizedBossHp;

        /// <summary>
        /// Kept so that a stop or end can destroy the spawned boss; it is null while no fight runs.
        /// </summary>
        public GameObject currentBossInstance;

        [Header("Prefabs")] 
        public Boss forestBoss;

        [Header("UI")] 
        public GameObject bossHealthBar;
        
        private void Awake()
        {
            Instance = this;
        }

        private void Update()
        {        
        }

        public void AddBossSpawnPoint(BossType type, Transform point)
        {
            switch (type)
            {
                case BossType.ForestBoss:
                    // StartBossFight spawns at this transform, so it must be registered first or
                    // reading its position throws.
                    forestBoss.spawnPoint = point;
                    break;
                case BossType.IceBoss:
                    break;
                case BossType.JungleBoss:
                    break;
                case BossType.HellBoss:
                    break;
            }
        }
        
        // BOSS FIGHT RELATED

        [ConsoleCommand(
            commandWord: "StartBossFight",
            description: "Start Boss Fight")]
        public static void CommandStartBossFight(string bossName)
        {
            Instance.StartBossFight(bossName);
        }
        
        /// <summary>
        /// EndBossFight runs first, so clients get the failed notice on every start, even when no
        /// fight was running.
        /// </summary>
        public void StartBossFight(string bossName)
        {
            // Force end boss fight if needed
            EndBossFight();
            
            // Spawn Boss
            GameObject bossSpawned = Instantiate(forestBoss.bossPrefab,
                forestBoss.spawnPoint.position, 
                Quaternion.identity);
            
            currentBoss = forestBoss.type;
            currentBossInstance = bossSpawned;
            
            // Initialize Boss Battle
            bossFightHappening = true;
            
            // Started our battle, now we spawn our boss
            NetworkServer.Spawn(bossSpawned);
          
            RpcStartBossFight();
        }

        public void StopBossFight()
        {
            currentBoss = BossType.None;
            bossFightHappening = false;
            
            RpcStopBossFight();
               
            // Unity's null check also treats an already destroyed object as null, so a boss
            // destroyed elsewhere is skipped.
            if (currentBossInstance != null)
            {
                NetworkServer.Destroy(currentBossInstance);
            }
            currentBossInstance = null;
        }

        public void EndBossFight()
        {
            currentBoss = BossType.None;
            bossFightHappening = false;
            
            RpcBossFightFailed();
            
            if (currentBossInstance != null)
            {
                NetworkServer.Destroy(currentBossInstance);
            }
            currentBossInstance = null;
        }


        [ClientRpc]
        public void RpcStartBossFight()
        {
        }
        
        [ClientRpc]
        public void RpcStopBossFight()
        {
        }
        
        [ClientRpc]
        public void RpcBossFightFailed()
        {
        }
    }
}
