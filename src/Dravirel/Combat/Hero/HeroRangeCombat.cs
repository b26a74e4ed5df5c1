/*
 * Handles the ranged hero's attacks for the local authority: a press fires a quick arrow, and
 * keeping the button held charges one of two stronger shots that fire on release. Attack1 starts
 * the hold and schedules FastAttackEvent, which launches launchers[0] and starts the hold clock.
 * Holding promotes holdIndex from 0 to 1 after holdTimes[0], and HoldCheck fires Hold1 or Hold2 on
 * release and ends the hold. Each quick shot slows the hero and adds drag until
 * FastAttackSlowRemoval restores them. The lists need at least three launchers, two hold
 * particles, one hold time and two hold power times.
 */
using Dravirel.DefinitiveCombat;
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Dravirel.Character.Movement;

namespace Dravirel.Combat.Hero
{
    using Time = UnityEngine.Time;
    [Serializable]
    public class RangeAttackEvent : UnityEvent
    {

    }

    public class HeroRangeCombat : HeroCombat
    {
        Player _input;

        Animator _animator;
        HeroControllerManager _heroController;
        Unit _unit;

        bool _attackPressed;
        bool _attackUp;

        [Header("Events")]
        public RangeAttackEvent OnFastAttack;
        public RangeAttackEvent OnHold1;
        public RangeAttackEvent OnHold2;

        float _lastAttack;

        [Header("Attributes")]
        public float slowedSpeed = 65f;
        public float drag = 20f;
        public float timeToDeslow = 25f;
        public float arrowTime = 0.01f;
        public float fireRate = 0.2f;

        float _defaultSpeed;
        float _deslowTime;

        public List<Launcher> launchers = new List<Launcher>();

        public Transform arrowPoint;
        public Transform crouchedPoint;

        Vector3 _defaultArrowPoint;

        #region Holding
        [Header("Holding")]
        public List<ParticleSystem> holdParticles = new List<ParticleSystem>();
        public List<float> holdTimes = new List<float>();
        public List<float> holdPowerTimes = new List<float>();
        public float minimumTime = 2f;

        public float holdWaiting;
        public int holdIndex;

        float _startHoldTime;
        #endregion

        [Header("Status")]
        public bool holding;

        #region Audio
        [Header("Hold SFX")]
        public AudioSource chargeStart;
        public AudioSource chargeLoop;
        #endregion

        LadderController _ladderController;

        void Start()
        {
            _unit = GetComponent<Unit>();

            // Captured once so the arrow point can return here after crouching.
            _defaultArrowPoint = arrowPoint.localPosition;

            _heroController = GetComponent<HeroControllerManager>();
            // Base movement speed, restored when the post-shot slow runs out.
            _defaultSpeed = _heroController.movementSpeed;
            _input = ReInput.players.GetPlayer(0);
            _animator = GetComponent<Animator>();

            _ladderController = GetComponent<LadderController>();
        }

        void GetInput()
        {
            _attackPressed = _input.GetButtonDown("Attack");
            _attackUp = _input.GetButtonUp("Attack");
        }

        void Update()
        {
            if (!hasAuthority) return;

            // Any of these states skips input and hold handling for the frame.
            if (_unit.casting || _unit.localStun || _unit.paralized || _ladderController.isClimbing)
                return;

            if (_heroController.isCrouched)
            {
                arrowPoint.localPosition = crouchedPoint.localPosition;
            }
            else
            {
                arrowPoint.localPosition = _defaultArrowPoint;
            }
            GetInput();

            FastAttack();
            FastAttackSlowRemoval();
            FlipDirection();

            if (!holding)
            {
                StopHoldingParticles();
            }

            // The loop sound starts only once the charge-start sound is no longer playing.
            if (holding)
            {
                if (!chargeStart.isPlaying)
                {
                    if (!chargeLoop.isPlaying)
                    {
                        chargeLoop.Play();
                    }
                }
                else
                {
                    chargeLoop.Stop();
                }
            }
            else
            {
                chargeStart.Stop();
                chargeLoop.Stop();
            }

            Holding();
            HoldCheck();
        }

        void FastAttack()
        {
            // The cooldown scales with attack speed: fireRate 0.2 and attackSpeed 2 allow a shot
            // every 0.1 s.
            if (_attackPressed && Time.time > _lastAttack + fireRate / _unit.attackSpeed)
            {
                Attack1();
            }
        }

        void Attack1()
        {
            holding = true;

            chargeStart.PlayDelayed(.25f);

            _startHoldTime = Time.time;

            // holdIndex 10000 matches neither hold branch, so charging and release fire nothing
            // until FastAttackEvent sets it to 0 after arrowTime.
            holdWaiting = 99;
            holdIndex = 10000;

            // The slow and the drag last timeToDeslow seconds from this moment; each quick shot
            // restarts that window.
            _heroController.rb2d.drag = drag;
            _deslowTime = Time.time;
            _animator.SetTrigger("Attack1");
            _heroController.movementSpeed = slowedSpeed;

            Invoke("DisableFastAttackAnimation", 0.02f);

            // Launching is delayed by arrowTime; both this and the animation reset run by method
            // name through Invoke.
            Invoke("FastAttackEvent", arrowTime);

            _lastAttack = Time.time;
        }

        void HoldCheck()
        {
            if (_attackUp && holding)
            {
                float currentHoldingTime = Time.time;

                // Index 0 at release: a hold past holdPowerTimes[0] fires Hold1; otherwise Hold1
                // fires only if minimumTime has passed since the last shot, and if not, nothing
                // fires.
                if (holdIndex == 0)
                {
                    if (currentHoldingTime >= _startHoldTime + holdPowerTimes[0])
                    {

                        Hold1(1400);
                    }
                    else
                    {
                        if (currentHoldingTime >= _lastAttack + minimumTime)
                        {
                            Hold1(600);
                        }
                    }
                }
                else if (holdIndex == 1)
                {
                    // At index 1 a release always fires Hold2, whichever branch runs.
                    if (currentHoldingTime >= _startHoldTime + holdPowerTimes[1])
                    {
                        Hold2(1400);
                        holdIndex = 0;
                        holding = false;
                        StopHoldingParticles();
                    }

                    else
                    {
                        Hold2(2800);
                        StopHoldingParticles();
                    }
                }

                // Every release while holding ends the hold, also when the index was still 10000
                // and nothing fired.
                StopHoldingParticles();
                holdIndex = 0;
                holding = false;
            }
        }

        void Holding()
        {
            //Hold increasing
            if (holding)
            {
                // Example: a holdTimes[0] of 1 means the hold reaches level 1 one second after
                // FastAttackEvent restarted the clock.
                if (holdIndex == 0)
                {
                    float currentHoldingTime = Time.time;

                    if (currentHoldingTime >= _startHoldTime + holdTimes[0])
                    {
                        holdIndex = 1;
                    }
                }
                else if (holdIndex == 1)
                {
                    // Runs each frame at level 1, swapping the first charge effect for the second.
                    holdParticles[0].Stop();
                    holdParticles[1].Play();
                }
            }
        }

        void Hold1(float damage)
        {
            _animator.SetTrigger("Attack1");

            Invoke("DisableHold1AttackAnimation", 0.02f);
            OnHold1.Invoke();
            _lastAttack = Time.time;
            // Resets both clocks, so the fire-rate cooldown also counts from this shot.
            _startHoldTime = Time.time;

            // The argument is true when the unit faces left.
            launchers[1].LaunchOnNetwork(!_unit.facingRight);
        }

        void Hold2(float damage)
        {
            _animator.SetBool("Attack1", true);

            Invoke("DisableHold2AttackAnimation", 0.02f);

            OnHold2.Invoke();
            _lastAttack = Time.time;
            _startHoldTime = Time.time;

            launchers[2].LaunchOnNetwork(!_unit.facingRight);
        }

        public void StopHoldingParticles()
        {
            holdParticles.ForEach(p => p.Stop());
        }

        void DisableFastAttackAnimation()
        {
        }

        void DisableHold1AttackAnimation()
        {
        }

        void DisableHold2AttackAnimation()
        {
        }

        void FastAttackSlowRemoval()
        {
            // Checked every frame; once the window has passed it keeps writing the default speed
            // and zero drag.
            if (Time.time > timeToDeslow + _deslowTime)
            {
                _heroController.movementSpeed = _defaultSpeed;
                _heroController.rb2d.drag = 0;
            }
        }

        void FastAttackEvent()
        {
            launchers[0].LaunchOnNetwork(!_unit.facingRight);

            OnFastAttack.Invoke();

            // If the button is still held when the arrow leaves, the charge starts from here with
            // the first particle.
            if (holding)
            {
                holdIndex = 0;
                holdParticles[0].Play();
                _startHoldTime = Time.time;
            }
        }

        void FlipDirection()
        {
        }

        public override void CancelAttack()
        {
        }
    }
}
