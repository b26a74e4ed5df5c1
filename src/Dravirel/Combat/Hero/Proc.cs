/*
 * Runs a hero's combo proc. Each hit reported by a listed damager may, by chance and past a
 * cooldown, grant canProc for a limited time. While grounded and not climbing, the player buffers
 * up plus forward and then presses Attack to trigger it. The trigger picks a stage from count,
 * plays its effects locally and, through a Command and ClientRpc, on other clients. It also sets
 * the hitter's skill, schedules the launcher and lance knockback, and grants immunity and stun.
 * Timed Invokes later restore input, immunity and the procing flag.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using Dravirel.DefinitiveCombat;
using Dravirel.DefinitiveCombat.FX;
using Dravirel.DefinitiveCombat.Scriptable;
using Dravirel.Framework;
using UnityEngine;
using Rewired;
using Dravirel.Character.Movement;

namespace Dravirel.Combat.Hero
{
    using Skill = Dravirel.DefinitiveCombat.Scriptable.Skill;
    using Time = UnityEngine.Time;
    public class Proc : NetworkBehaviour
    {
        private float lastProcChance = 0;
        /// <summary>
        /// Minimum seconds between two proc grants, measured from lastProcChance.
        /// </summary>
        [Range(0.0f, 1.0f)]
        private float timeToNextProcChance = 6f;
        public float procChance = 0.1f;
        public float expireTime = 10f;
        public float expireCountTime = 120f;
        public int count = 0;
        public bool canProc = false;
        public float timeToNonImmune = 1.25f;
        public List<NetworkDamager> damagers = new List<NetworkDamager>();
        public List<FXAggregator> fxs = new List<FXAggregator>();
        private Animator _animator;
        public List<Skill> skills = new List<Skill>();
        public float launcherDelay = 2f;
        public Launcher[] launcers = new Launcher[3];
        private Unit _unit;
        public FXAggregator mainProcFX;
        public NetworkSimpleHitter procHitter;
        public HeroMelee meleeController;
        public HeroMeleeMix meleeMix;
        public HeroRangeCombat rangeCombat;
        public bool procing = false;

        [Header("Lance Knockback")]
        public float distance = 5f;
        public float duration = 0.5f;
        public float knockbackDelay = 0.5f;

        // Buffering 
        private float timeToExpireBuffer = 0.8f;
        private float lockInputTime = 2f;
        public bool upPressed;
        public bool frontPressed;
        private HeroControllerManager _controller;
        private Player _player;
        private bool lockInput;
        private LadderController _ladderController;
        private Knockback _knockback;

        public void Start()
        {
            _knockback = GetComponent<Knockback>();
            _player = ReInput.players.GetPlayer(0);
            _controller = GetComponent<HeroControllerManager>();
            _animator = GetComponent<Animator>();
            _unit = GetComponent<Unit>();

            foreach (NetworkDamager damager in damagers)
            {
                if (damager != null)
                {
                    damager.onDamage += HeroDoneHitListener;
                }
            }

            InvokeRepeating("Decrease", expireTime, expireTime);

            meleeController = GetComponent<HeroMelee>();
            meleeMix = GetComponent<HeroMeleeMix>();
            _ladderController = GetComponent<LadderController>();
        }

        public void Update()
        {
            // Only the owning client reads input and triggers procs; the rest only see effects
            // through RpcSendFx.
            if (!hasAuthority)
            {
                return;
            }

            if (_ladderController.isClimbing)
            {
                return;
            }

            // All later steps are skipped in the air, so a proc can only be buffered and triggered
            // on the ground.
            if (!_controller.grounded)
            {
                return;
            }

            if (!lockInput)
            {
                GetBuffer();
            }
            else
            {
                // Locked input drops any buffer, so nothing carries over into the next proc.
                upPressed = false;
                frontPressed = false;
            }


            // On every frame of a proc, ranged charging is cancelled and melee queues are emptied,
            // so normal attacks cannot queue during it.
            if (procing)
            {
                if (rangeCombat != null)
                {
                    rangeCombat.holding = false;
                    rangeCombat.holdIndex = 0;
                    rangeCombat.StopHoldingParticles();
                }

                if (meleeController != null)
                {
                    meleeController.attackQueue.Clear();
                }

                if (meleeMix != null)
                {
                    meleeMix.attackQueue.Clear();
                }
            }

            if (canProc && upPressed && frontPressed && _player.GetButtonDown("Attack"))
            {
                if (rangeCombat != null)
                {
                    // Lance knockback applies only to heroes with ranged combat.
                    Invoke("LanceKnockback", knockbackDelay);
                }

                procing = true;

                if (meleeController != null)
                {
                    meleeController.attackQueue.Clear();
                }

                if (meleeMix != null)
                {
                    meleeMix.attackQueue.Clear();
                }

                _unit.RequestImmunity();
                _unit.localStun = true;
                // Maps count to a stage: count 0 and 1 give index 0, 2 gives 1 and 3 gives 2.
                int index = Mathf.Clamp(count - 1, 0, 2);
                if (index < fxs.Count && fxs[index] != null)
                {
                    fxs[index].PlayFXs(false);
                }

                CmdSendFx(index);

                if (procHitter != null)
                {
                    // skills must have an entry at every index used, or this throws.
                    procHitter.skill = skills[index];
                }

                if (launcers[index] != null)
                {
                    StopCoroutine("launcherRoutine");
                    StartCoroutine(launcherRoutine(index));
                }

                _animator.SetTrigger("Proc");
                upPressed = false;
                frontPressed = false;
                lockInput = true;
                // Count runs 0 to 3 and then wraps: a proc at count 3 makes it 4, which resets to
                // 0.
                count++;

                if (count > 3)
                {
                    count = 0;
                }

                canProc = false;

                // Immunity ends after timeToNonImmune (1.25s), procing 0.25s later at 1.5s, and
                // input unlocks at lockInputTime (2s).
                Invoke("UnlockInput", lockInputTime);
                Invoke("RequestNonImmunity", timeToNonImmune);
            }
        }

        public void LanceKnockback()
        {
            // Pushes the hero opposite to the direction it faces.
            _knockback.ApplyKnockback(_controller.facingRight ? Vector2.left : Vector2.right, duration, distance);
        }

        public IEnumerator launcherRoutine(int index)
        {
            yield return new WaitForSeconds(launcherDelay);
            // Direction is read when the delay ends, so turning during launcherDelay changes where
            // it launches.
            launcers[index].LaunchOnNetwork(!_controller.facingRight);
        }

        public void UnlockInput()
        {
            lockInput = false;
        }


        /// <summary>
        /// Forward means the horizontal axis past the deadzone toward the facing side; holding back
        /// sets nothing.
        /// </summary>
        public void GetBuffer()
        {
            float raw = _player.GetAxisRaw("Horizontal");
            bool pass = false;
            if (raw > JoystickDeadzone.deadZone)
            {
                //move right
                if (_controller.facingRight)
                {
                    frontPressed = true;
                    pass = true;
                }
            }
            else if (raw < -JoystickDeadzone.deadZone)
            {
                //turn left
                if (!_controller.facingRight)
                {
                    frontPressed = true;
                    pass = true;
                }
            }

            if (_player.GetAxisRaw("Vertical") > JoystickDeadzone.deadZone)
            {
                upPressed = true;
                pass = true;
            }

            // Restarting BufferCounter clears both flags timeToExpireBuffer after the last
            // qualifying input. Up at t and forward at t+0.5 both stay set until t+1.3.
            if (pass)
            {
                StopCoroutine("BufferCounter");
                StartCoroutine("BufferCounter");
            }
        }

        [Command]
        public void CmdSendFx(int index)
        {
            RpcSendFx(index);
        }

        [ClientRpc]
        public void RpcSendFx(int index)
        {
            // The owner skips this because it already played the effect locally before sending.
            if (!hasAuthority)
            {
                if (index < fxs.Count && fxs[index] != null)
                {
                    fxs[index].PlayFXs(false);
                }
            }
        }

        [Command]
        public void CmdSendMainFx()
        {
            RpcSendMainFx();
        }

        [ClientRpc]
        public void RpcSendMainFx()
        {
            if (!hasAuthority)
            {
                if (mainProcFX != null)
                {
                    mainProcFX.PlayFXs(false);
                }
            }
        }

        public void LateUpdate()
        {
            count = Mathf.Clamp(count, 0, 3);
        }

        public void HeroDoneHitListener()
        {
            if (Probability.GiveMe(procChance))
            {
                // With a 6s gap, a grant at 10s blocks the next until after 16s, however many hits
                // land.
                if (Time.time > lastProcChance + timeToNextProcChance)
                {
                    lastProcChance = Time.time;

                    CmdSendMainFx();
                    if (mainProcFX != null)
                    {
                        mainProcFX.PlayFXs(true);
                    }
                    canProc = true;
                    // Restarting Decrease resets count expireCountTime after the latest grant;
                    // restarting CantProc removes canProc expireTime after it.
                    StopCoroutine("Decrease");
                    StartCoroutine("Decrease");
                    StopCoroutine("CantProc");
                    StartCoroutine("CantProc");
                }
            }
        }

        public void RequestNonImmunity()
        {
            if (meleeController != null)
            {
                meleeController.attackQueue.Clear();
            }

            if (meleeMix != null)
            {
                meleeMix.attackQueue.Clear();
            }

            _unit.RequestNonImmunity();
            _unit.localStun = false;
            Invoke("SetNonProcing", 0.25f);
        }

        public void SetNonProcing()
        {
            procing = false;
        }

        public IEnumerator Decrease()
        {
            yield return new WaitForSeconds(expireCountTime);
            count = 0;
            count = Mathf.Clamp(count, 0, 3);
        }

        public IEnumerator CantProc()
        {
            yield return new WaitForSeconds(expireTime);
            canProc = false;
        }

        public IEnumerator BufferCounter()
        {
            yield return new WaitForSeconds(timeToExpireBuffer);
            upPressed = false;
            frontPressed = false;
        }
    }
}
