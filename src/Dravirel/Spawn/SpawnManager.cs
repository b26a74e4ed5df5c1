/*
 * Central place for creating networked mobs and tracking how many are alive through globalEnemies.
 * It registers itself in AccessUtility for other spawners, keeps finding the tagged Crystal until
 * it exists, and refuses spawns within 80 units of it. Despawners decrement the count. A timer
 * also drains it by one every 20 seconds, and each frame it is clamped at zero.
 */
using System.Linq;
using Mirror;
using Dravirel.DefinitiveNetwork;
using Dravirel.Network;
using Dravirel.Scriptable;
using Dravirel.Singletons;
using Dravirel.Time;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Dravirel.Spawn{
    public class SpawnManager : MonoBehaviour{
        public bool canSpawn = true;
        public float spawnRate = 1;
        public int globalEnemies;
        public ClientTransformSync clientTransformSync;
        [Header("Test")]
        public GameObject testMob;
        public TimeCounter timeCounter;
        public Transform Crystal;

        public void Awake(){
            // SpawnCard.Start reads this reference, so this Awake must run before those cards
            // start.
            AccessUtility.spawnManager = this;
            InvokeRepeating("ResetGlobalCount", 20, 20);
        }

        public void ResetGlobalCount(){
            // Frees one slot every 20 seconds whether or not anything despawned: at the 30 cap,
            // one more spawn is allowed after 20 seconds.
            globalEnemies--;
            globalEnemies = Mathf.Clamp(globalEnemies, 0, 999999);
        }

        public void Update(){
            if(Crystal == null){
                try{
                    // Before the Crystal exists, the lookup finds nothing and reading transform
                    // throws; the empty catch lets Update retry next frame.
                    Crystal = GameObject.FindGameObjectWithTag("Crystal").transform;
                }catch(System.Exception){

                }
            }
            globalEnemies = Mathf.Clamp(globalEnemies, 0, 999999);
        }
        
        /// <summary>
        /// A call with only a position binds to this overload, which has no 30-mob cap.
        /// </summary>
        public void InstantiateEnemy(Vector3 position){
            if(Crystal == null) return;
            // Refuses positions within 80 units of the Crystal. No spawn happens at all until the
            // Crystal is found.
            if(Vector3.Distance(Crystal.transform.position, position) < 80) return;
            if(canSpawn){
                SpawnSetting spawn = MobSelector.Select(position, timeCounter);
                if(spawn != null && spawn.prefab != null){
                    GameObject instantiate = Instantiate(spawn.prefab, position, Quaternion.identity);
                    NetworkServer.Spawn(instantiate);
                    globalEnemies++;
                }
            }
        }

        public bool InstantiateEnemy(Vector3 position, bool rtn = true){
            // The cap is checked first, so at 30 live mobs nothing else is evaluated.
            if(globalEnemies >= 30) return false;
            if(Crystal == null) return false;
            if(Vector3.Distance(Crystal.transform.position, position) < 80) return false;
            if(canSpawn){
                SpawnSetting spawn = MobSelector.Select(position, timeCounter);
                if(spawn != null && spawn.prefab != null){
                    GameObject instantiate = Instantiate(spawn.prefab, position, Quaternion.identity);
                    NetworkServer.Spawn(instantiate);
                    globalEnemies++;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Summons skip the cap, the Crystal distance test and canSpawn, yet still add to
        /// globalEnemies.
        /// </summary>
        public GameObject SummonInstantiate(GameObject prefab, Vector2 position){
            if(prefab != null){
                GameObject instantiate = Instantiate(prefab, position, Quaternion.identity);
                NetworkServer.Spawn(instantiate);
                globalEnemies++;
                return instantiate;
            }
            return null;
        }
    }
}
