/*
 * Despawns a networked mob on the server once no player comes within distanceToDespawn during a
 * check, and lowers the SpawnManager's live-mob count when it does. Start finds the SpawnManager
 * and its player transform list, then DespawnRoutine polls every checkPulse seconds. Despawn can
 * also be reached through DespawnTimed. With lockDespawn set, polling never starts and Despawn
 * only raises OnDespawn.
 */
using System.Collections;
using System.Collections.Generic;
using TordeVel.Internationalization;
using Mirror;
using Dravirel;
using Dravirel.Scriptable;
using Dravirel.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Spawn{
    
    public class Despawner : NetworkBehaviour{
        public SpawnManager spawnManager;
        public float checkPulse = 5;
        public float distanceToDespawn = 20f;
        List<Transform> players;
        public UnityEvent OnDespawn;
        public bool despawned;
        
        public bool lockDespawn;
        
        [Header("If it's a NPC")]
        public bool isNpc;
        public string name;
        
        /// <summary>
        /// Looks up this NPC's entry in NpcStates, keyed by the string field declared above rather
        /// than the object name inherited from Unity.
        /// </summary>
        public void SetNpcAsLost() {
            if(AccessUtility.MistsOfNoyah.NpcStates.ContainsKey(name))
            {
                var state = AccessUtility.MistsOfNoyah.NpcStates[name];
            }
        }

        void Start(){
            if(!isServer){
                // Client copies are made kinematic so physics never moves them locally.
                GetComponent<Rigidbody2D>().isKinematic = true;
            }
            if(isServer && !lockDespawn){
                spawnManager = GameObject.FindGameObjectWithTag("SpawnManager").GetComponent<SpawnManager>();
                players = spawnManager.clientTransformSync.clientTransformList;
                StartCoroutine(DespawnRoutine());
            }
        }

        /// <summary>
        /// Waits in real time, so a timeScale of 0 does not pause it, then checks one player per
        /// frame: with 3 players the check spans 3 frames. When someone is in range, it starts a
        /// fresh copy of itself instead of looping.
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
            // Despawn is called by name, so renaming that method breaks this call without a
            // compile error.
            Invoke("Despawn", time);
        }

        public void Despawn(){
            // Makes repeat calls harmless, since both the timer and the polling routine can reach
            // this point.
            if(despawned) return;
            if(isNpc) SetNpcAsLost();
            despawned = true;
            OnDespawn?.Invoke();
            // Start only looks up spawnManager when lockDespawn is off, so the count change and
            // network destroy are gated by the same flag.
            if(!lockDespawn){
                spawnManager.globalEnemies--;
                NetworkServer.Destroy(gameObject);
            }
        }
    }
}
