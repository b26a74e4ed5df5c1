/*
 * Does the same proximity-based despawn as Despawner, for objects that never lock despawning and
 * keep no NPC state. On the server, Start shares the SpawnManager's player list and begins polling
 * every checkPulse seconds. When no player is within range, the object is destroyed across the
 * network and the global mob count drops by one.
 */
using System.Collections;
using System.Collections.Generic;
using TordeVel.Internationalization;
using Mirror;
using Dravirel;
using Dravirel.Scriptable;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Spawn{
    public class DespawnerNPC : NetworkBehaviour{
        public SpawnManager spawnManager;
        public float checkPulse = 5;
        public float distanceToDespawn = 20f;
        List<Transform> players;
        public UnityEvent OnDespawn;
        public bool despawned;

        void Start(){
            if(!isServer){
                // Client copies are made kinematic so physics never moves them locally.
                GetComponent<Rigidbody2D>().isKinematic = true;
            }
            if(isServer){
                spawnManager = GameObject.FindGameObjectWithTag("SpawnManager").GetComponent<SpawnManager>();
                players = spawnManager.clientTransformSync.clientTransformList;
                StartCoroutine(DespawnRoutine());
            }
        }

        /// <summary>
        /// Checks one player per frame after a real-time wait, so a check of 4 players spans 4
        /// frames. While anyone is near, it restarts itself.
        /// </summary>
        IEnumerator DespawnRoutine(){
            yield return new WaitForSecondsRealtime(checkPulse);
            bool nearSomeone = false;
            for(int i = 0; i < players.Count; i++){
                if(players[i] != null && Vector2.Distance(transform.position, players[i].position) < distanceToDespawn)
                    nearSomeone = true;
                yield return null;
            }
            if(!nearSomeone) Despawn();
            else StartCoroutine(DespawnRoutine());
        }

        public void DespawnTimed(float time){
            // Despawn is looked up by name at call time.
            Invoke("Despawn", time);
        }

        public void Despawn(){
            // Stops the count from dropping twice when both the timer and the routine fire.
            if(despawned) return;
            despawned = true;
            OnDespawn?.Invoke();
            spawnManager.globalEnemies--;
            NetworkServer.Destroy(gameObject);
        }
    }
}
