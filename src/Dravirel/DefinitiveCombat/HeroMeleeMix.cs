/*
 * Runs the same three-press queued combo as HeroMelee, but the whole of Update, drag included,
 * runs only on the owning client. It drives the unit's localSnare flag where HeroMelee drives
 * localAttacking. Presses enqueue steps 1 to 3, the queue plays them as "AttackN" network
 * triggers, and the same timeout and lockout timers reset the combo. Freeze uses the same server
 * command and client RPC path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Mirror;

namespace Dravirel.DefinitiveCombat {
    using Time = UnityEngine.Time;
    public class HeroMeleeMix : NetworkBehaviour {
        public Queue<int> attackQueue = new Queue<int>();
        public float timeToStart = 2f;
        public float timeToCombo = 0.5f;
        public float freezeTime = 0.5f;
        public float groundFreezeTime = 0.1f;
        public float airFreezeTime = 0.075f;
        public bool isAttacking;
        public int combo;
        private Animator _animator;
        private Rewired.Player _player;
        public float lastTime, lastCombo;
        [Header("Freeze")] public bool freezed;
        [Header("Audio")] public bool syncOverNetwork = true;
        public bool random = true;
        public NetworkAnimator _networkAnimator;
        public bool bufferedGrounded = false;
        private Unit _unit;

        private HeroControllerManager _controller;

        void Start() {
            _controller = GetComponent<HeroControllerManager>();
            _unit = GetComponent<Unit>();

            _animator = GetComponent<Animator>();
            _player = ReInput.players.GetPlayer(0);
            _networkAnimator = GetComponent<NetworkAnimator>();
        }

        [Command]
        void CmdRequestFreeze() {
            RpcFreezeOnNetwork();
        }

        [ClientRpc]
        void RpcFreezeOnNetwork() {
            // This copy's Update returns before it sets freezeTime, so the RPC freezes other
            // clients for the serialized freezeTime value.
            if (!hasAuthority) StartCoroutine("FreezeRoutine");
        }

        void Freeze() {
            if (!freezed) {
                StartCoroutine("FreezeRoutine");
                CmdRequestFreeze();
            };
        }
        
        void Update() {
            if (_unit.leaddering) return;

            // Everything below, including drag, runs only on the owning client.
            if (!hasAuthority) return;
            if (_unit.paralized || _unit.localStun) return;


            if (bufferedGrounded != _controller.grounded) {
                attackQueue.Clear();
                bufferedGrounded = _controller.grounded;
            }

            // Unlike HeroMelee, this check does not look at freezed, so queued steps can still
            // trigger while the animator is frozen.
            if (attackQueue.Count > 0 && lastCombo + 0.1f / _unit.attackSpeed < Time.time) {
                var atkTrigger = attackQueue.Dequeue();
                var atkTriggerName = "Attack" + atkTrigger.ToString();

                _networkAnimator.SetTrigger(atkTriggerName);
            }
                        
            // Same lockout as HeroMelee, but without the casting and hanging checks.
            if (_player.GetButtonDown("Attack") && lastTime + timeToStart < Time.time && !_unit.paralized) {
                if (combo == 0) {
                    combo = 1;
                    attackQueue.Enqueue(combo);
                    lastCombo = Time.time;
    
                    // A press on the ground snares the unit at once; in the air it clears the
                    // snare.
                    if (_unit.grounded) _unit.localSnare = true;
                    else _unit.localSnare = false;
                    isAttacking = true;
                } else if (combo == 1) {
                    combo = 2;
                    attackQueue.Enqueue(combo);
                    lastCombo = Time.time;
    
                    if (_unit.grounded) _unit.localSnare = true;
                    else _unit.localSnare = false;
                    isAttacking = true;
                } else if (combo == 2) {
                    combo = 3;
                    attackQueue.Enqueue(combo);
                    combo = 0;
                    lastTime = Time.time;
    
                    if (_unit.grounded) _unit.localSnare = true;
                    else _unit.localSnare = false;
                    isAttacking = true;
                }
            }

            // The timeout clears the snare, but the state checks below can set it again in the
            // same frame.
            if (lastCombo + timeToCombo < Time.time) {
                combo = 0;
                _unit.localSnare = false;
                isAttacking = false;
            }

            if (_animator.GetCurrentAnimatorStateInfo(0).IsName("atk_3")) {
                _unit.localSnare = true;
            }

            if (isAttacking) {
                if (!_unit.grounded) {
                    _controller.rb2d.drag = 20f;
                }

            } else {
                _controller.rb2d.drag = 0f;
            }
            
            var info = _animator.GetCurrentAnimatorStateInfo(0);
            // The snare coroutine restarts every frame in an attack state, so on the ground the
            // snare lasts through the state and for 0.1 s after it.
            if (info.IsName("atk_3") || info.IsName("atk_2") || info.IsName("atk_1")) {
                StopCoroutine("RemoveLocalSnare");

                if (_unit.grounded) {
                    _unit.localSnare = true;
                    StartCoroutine("RemoveLocalSnare");
                }
            }
        }

        private IEnumerator RemoveLocalSnare() {
            yield return new WaitForSeconds(0.1f);
            _unit.localSnare = false;
        }

        private IEnumerator FreezeRoutine() {
            freezed = true;
            float defaultSpeed = _animator.speed;
            _animator.speed = 0f;

            // Same formula as HeroMelee: freezeTime divided by attack speed, in unscaled time.
            yield return new WaitForSecondsRealtime(freezeTime / _unit.attackSpeed);
            _animator.speed = defaultSpeed;
            freezed = false;
        }
    }
}
