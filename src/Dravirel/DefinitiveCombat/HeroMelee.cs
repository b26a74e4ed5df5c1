/*
 * Drives a networked three-hit melee combo for the local player's hero. On the owning client,
 * Update turns "Attack" presses into combo steps 1 to 3, queues them, and plays each as an
 * "AttackN" trigger through the NetworkAnimator. Timers end an unfinished combo and lock out new
 * input after the third hit. Hits reported by the damagers briefly freeze the animator, locally
 * and, through a server command and client RPC, on the other clients. Animator speed and airborne
 * drag are set on every copy each frame, before the authority check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Mirror;

namespace Dravirel.DefinitiveCombat {
    using Time = UnityEngine.Time;
    public class HeroMelee : NetworkBehaviour {
        /// <summary>
        /// Holds combo step numbers waiting to be played as triggers; it is cleared on landing or
        /// leaving the ground, while stunned, and during the "procAtk" state.
        /// </summary>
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
        public List<NetworkDamager> damagers = new List<NetworkDamager>();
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
            
            if (hasAuthority) {
                // Only the owning copy subscribes, so only its hits start a freeze and send the
                // command; the other copies freeze through the RPC.
                damagers.ForEach(d => { d.onDamage += Freeze; });
            }
        }

        [Command]
        void CmdRequestFreeze() {
            RpcFreezeOnNetwork();
        }

        [ClientRpc]
        void RpcFreezeOnNetwork() {
            // The owner already froze itself in Freeze, so it skips the RPC; the other copies
            // choose the freeze length from their own grounded flag.
            if (!hasAuthority) {
                freezeTime = _unit.grounded ? groundFreezeTime : airFreezeTime;
                StartCoroutine("FreezeRoutine");
            }
        }

        void Freeze() {
            // Hits that land while frozen are ignored, so overlapping hits neither stack freezes
            // nor send the command again.
            if (!freezed) {
                StartCoroutine("FreezeRoutine");
                CmdRequestFreeze();
            };
        }
        
        void Update() {
            if (_unit.leaddering) return;
            if (isAttacking) {
                // While frozen the speed stays at zero; FreezeRoutine restores it afterwards.
                if (!freezed) {
                    _animator.speed = 1f * _unit.attackSpeed;
                }

                if (!_unit.grounded) {
                    _controller.rb2d.drag = 20f;
                }

            } else {
                if (!freezed) {
                    _animator.speed = 1f;
                }

                _controller.rb2d.drag = 0f;
            }

            if (!hasAuthority) return;
            if (_unit.paralized || _unit.localStun) return;


            if (bufferedGrounded != _controller.grounded) {
                attackQueue.Clear();
                bufferedGrounded = _controller.grounded;
            }

            freezeTime = _controller.grounded ? groundFreezeTime : airFreezeTime;

            if (_unit.localStun) attackQueue.Clear();

            // A queued step waits 0.1 s after the last press, divided by attack speed, and at most
            // one step plays per frame. For example, attackSpeed 2 makes the wait 0.05 s.
            if (attackQueue.Count > 0 && !freezed && !_unit.localStun && lastCombo + 0.1f / _unit.attackSpeed < Time.time) {
                var atkTrigger = attackQueue.Dequeue();
                var atkTriggerName = "Attack" + atkTrigger.ToString();

                _networkAnimator.SetTrigger(atkTriggerName);
            }

            // insures that players wont be able to damage on the proc attack state
            var inProcAttack = _animator.GetCurrentAnimatorStateInfo(0).IsName("procAtk");
            if (inProcAttack || _unit.localStun) attackQueue.Clear();

            // lastTime is set only by the third hit, so with timeToStart 2 no new combo can start
            // until 2 s after the third press.
            if (_player.GetButtonDown("Attack") && lastTime + timeToStart < Time.time && !_unit.paralized && !_unit.casting && !_controller.isHanging && !inProcAttack) {
                if (combo == 0) {
                    combo = 1;
                    attackQueue.Enqueue(combo);
                    lastCombo = Time.time;

                    if (_unit.grounded) _unit.localAttacking = true;
                    else _unit.localAttacking = false;
                    isAttacking = true;
                } else if (combo == 1) {
                    combo = 2;
                    attackQueue.Enqueue(combo);
                    lastCombo = Time.time;

                    if (_unit.grounded) _unit.localAttacking = true;
                    else _unit.localAttacking = false;
                    isAttacking = true;
                } else if (combo == 2) {
                    // The third step enqueues 3, then sets combo back to 0 and starts the lockout.
                    // lastCombo is not updated here, so the timeout below still counts from the
                    // second press.
                    combo = 3;
                    attackQueue.Enqueue(combo);
                    combo = 0;
                    lastTime = Time.time;

                    if (_unit.grounded) _unit.localAttacking = true;
                    else _unit.localAttacking = false;
                    isAttacking = true;
                }
            }

            // If no press comes within timeToCombo (0.5 s) of the last recorded press, the combo
            // restarts at step 1 and the attacking flags clear.
            if (lastCombo + timeToCombo < Time.time) {
                combo = 0;
                _unit.localAttacking = false;
                isAttacking = false;
            }

            if (_animator.GetCurrentAnimatorStateInfo(0).IsName("atk_3")) {
                _unit.localAttacking = true;
            }

            var info = _animator.GetCurrentAnimatorStateInfo(0);
            if (info.IsName("atk_3") || info.IsName("atk_2") || info.IsName("atk_1")) {
                // The snare coroutine restarts every frame that an attack state plays. On the
                // ground the snare therefore lasts through the state and for 0.025 s after it.
                StopCoroutine("RemoveLocalSnare");

                if (_unit.grounded) {
                    _unit.localSnare = true;
                    StartCoroutine("RemoveLocalSnare");
                }
            }
        }

        private IEnumerator RemoveLocalSnare() {
            yield return new WaitForSeconds(0.025f);
            _unit.localSnare = false;
        }

        private IEnumerator FreezeRoutine() {
            freezed = true;
            float defaultSpeed = _animator.speed;
            _animator.speed = 0f;

            // The realtime wait ignores timeScale. A ground hit at attackSpeed 2 waits 0.1 / 2 =
            // 0.05 s. The speed is saved first so the attack-speed scaling comes back afterwards.
            yield return new WaitForSecondsRealtime(freezeTime / _unit.attackSpeed);
            _animator.speed = defaultSpeed;
            freezed = false;
        }
    }
}
