/*
 * Gives a world object hit points that gathering hits drain. Each hit triggers onHit listeners,
 * and each hit and the final destruction are synced to other clients unless testable is set. Hit
 * waits hitDelay seconds and applies damage only while hp remains. On the master client, a
 * LateUpdate check notices hp at or below zero and marks the object destructed once. After
 * destructedDelay real-time seconds it broadcasts the destruction, throws loot, invokes
 * onDestructed and deactivates the object. Other clients apply hits and destruction through the
 * emitters on the GatheringEvents object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Photon.Pun;
using Dravirel.ReactiveGathering.Network;
using Dravirel.World.Entities;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;
using Dravirel.Loot;

namespace Dravirel.ReactiveGathering
{
    /// <summary>
    /// UnityEvent that carries an int: the hit direction for onHit, and 0 for onDestructed.
    /// </summary>
    [Serializable]
    public class GatherHit : UnityEvent<int>
    {
        
    }
    public class Gatherable : MonoBehaviour
    {
        [Header("Health")]
        public float hp = 100;
        public float currentHp;
        public GatherHit onHit;
        public GatherHit onDestructed;
        public float hitDelay;
        public float destructedDelay;
        public bool destructed;

        private GatheringHitEmitter _hitEmitter;
        private GatheringDestructionEmmiter _destructionEmmiter;
        private ChunkEntityIdentity _identity;
        private LootThrower _lootThrower;

        public void Start() {
            var gatheringEvents = GameObject.FindGameObjectWithTag("GatheringEvents");
            _hitEmitter = gatheringEvents.GetComponent<GatheringHitEmitter>();
            _destructionEmmiter = gatheringEvents.GetComponent<GatheringDestructionEmmiter>();
            _identity = GetComponent<ChunkEntityIdentity>();
            _lootThrower = GetComponent<LootThrower>();

            currentHp = hp;

            if(PhotonNetwork.IsMasterClient)
            {
                this.LateUpdateAsObservable()
                    .Where(_ => currentHp <= 0)
                    .Subscribe(_ => {
                        if(!destructed) 
                        {
                            destructed = true;
                            // Setting destructed before starting the coroutine makes this run
                            // once, even though currentHp stays at or below zero on every later
                            // frame.
                            StartCoroutine(DestructionRoutine());
                        }
                    });
            }
        }

        public void Hit(float amount, int direction)
        {
            StartCoroutine(HitRoutine(amount, direction));
        }

        public IEnumerator HitRoutine(float amount, int direction) 
        {
            yield return new WaitForSeconds(hitDelay);
            if(currentHp > 0) {
                onHit.Invoke(direction);
                currentHp -= amount;

                if(!testable)
                {
                    // Damage is truncated to int for the network, so a 10.7 hit subtracts 10.7
                    // locally but sends 10.
                    _hitEmitter.EmitOn(_identity, (int)amount, direction);
                }
            }
        }
        
        public IEnumerator DestructionRoutine()
        {
            // A real-time wait, so Time.timeScale does not stretch or shorten it.
            yield return new WaitForSecondsRealtime(destructedDelay);
            //Sync
            if(!testable)
            {
                _destructionEmmiter.EmitOn(this._identity);
            }
            _lootThrower.Throw(this.transform.position);
            onDestructed.Invoke(0);
            this.gameObject.SetActive(false);
        }

        public bool testable;
    }
}
