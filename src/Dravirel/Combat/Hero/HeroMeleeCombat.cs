/*
 * Drives the hero's melee combo for the local authority: each Attack press queues one ground or
 * air attack, and Update plays queued attacks one by one as attackTimer runs down. Playing an
 * attack sets attackTimer to 0.2 s and the freeze length. The next queued attack starts once the
 * timer reaches 0.1 s, and the "Attack" animator bool drops once it reaches zero. When a
 * NetworkDamager reports damage, the animator halts for freezeTime as hit-stop, mirrored to other
 * clients through the animSpeed SyncVar. Skill casting and ladder climbing suspend the whole loop.
 */
using Mirror;
using Dravirel.DefinitiveCombat;
using Dravirel.Physics;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Character.Movement;
using Photon.Pun;

namespace Dravirel.Combat.Hero
{
    using Knockback = Dravirel.Physics.Knockback;
    using Time = UnityEngine.Time;
    public class HeroMeleeCombat : HeroCombat
    {
        [SerializeField] NetworkIdentity _identity;

        Knockback _knockback;
        Unit _unit;

        [Range(0, .5F)] public float attackTimer;

        float _lastAttack;

        Animator _animator;
        HeroControllerManager _heroController;
        public bool freezed;
        public ParticleSystem slashParticle;

        Rigidbody2D _rb2d;

        PhotonView _photonView;

        [SerializeField] NetworkDamager[] _damagers;

        public int combos = 1, airCombos = 1;
        public delegate void Attack(HeroMeleeCombat combat);

        Player _player;

        LadderController _ladderController;

        /// <summary>
        /// Ground attack step; as a field lambda it reaches private state through the combat
        /// argument.
        /// </summary>
        Attack _attack = (HeroMeleeCombat combat) =>
        {
            combat.isAttacking = true;
            combat._lastAttack = Time.time;
            combat._animator.speed = combat.haste;

            combat.attackTimer = .2F;
            combat.freezeTime = combat.groundfreezeTime;
        };

        [Header("Attributes")]
        public float haste = 1;
        public float airAttackJumpHeight = 10f;
        public float groundfreezeTime = 0.15f;
        public float airfreezeTime = 0.075f;

        float freezeTime = 0.5f;

        public bool canFreeze = true;

        [Header("Air Attack")]
        public float[] airAttackTimes = new float[] { 0.2f, 0.3f };
        /// <summary>
        /// Same as the ground step, but it sets isAirAttacking and uses the shorter air freeze.
        /// </summary>
        Attack _airAttack = (HeroMeleeCombat combat) =>
        {
            combat.isAirAttacking = true;
            combat._lastAttack = Time.time;
            combat._animator.speed = combat.haste;

            combat.attackTimer = .2F;
            combat.freezeTime = combat.airfreezeTime;
        };

        public Queue<Attack> attacks = new Queue<Attack>();

        //Jump
        void AirAttackJump()
        {
            Vector2 velocity = _rb2d.velocity;
            velocity.y = 0f;
            _rb2d.velocity = velocity;
            _rb2d.AddForce(Vector2.up * CalculateJumpForce(_rb2d.gravityScale, airAttackJumpHeight) * _rb2d.mass, ForceMode2D.Impulse);
        }

        /// <summary>
        /// Launch speed needed to reach jumpHeight under gravityStrength, sqrt(2gh): gravity 2 and
        /// height 10 give sqrt(40) ≈ 6.32.
        /// </summary>
        public float CalculateJumpForce(float gravityStrength, float jumpHeight)
        {
            return Mathf.Sqrt(2f * gravityStrength * jumpHeight);
        }

        void Start()
        {
            _photonView = PhotonView.Get(this);
            _ladderController = GetComponent<LadderController>();
            _player = ReInput.players.GetPlayer(0);
            _knockback = GetComponent<Knockback>();
            _rb2d = GetComponent<Rigidbody2D>();
            _animator = GetComponent<Animator>();
            _heroController = GetComponent<HeroControllerManager>();
            _unit = GetComponent<Unit>();

            // Freeze subscribes to every damager; canFreeze limits it to one hit-stop per played
            // attack.
            foreach (NetworkDamager ndm in _damagers)
            {
                ndm.onDamage += Freeze;
            }
        }

        [Header("Network")][SyncVar] public float animSpeed = 1;

        void Update()
        {
            // Non-authority copies only take the synced animation speed, so their freezes match
            // the owner's.
            if (!_identity.hasAuthority)
            {
                _animator.speed = animSpeed;
            }

            if (!_identity.hasAuthority) return;

            // While a skill casts, no attack input is read and the timer does not tick.
            if (castingSkills)
            {
                CancelAttack();
                return;
            }

            if (_ladderController.isClimbing)
                return;

            GetAttacks();

            // Frozen frames do not count, so a hit-stop lengthens the attack by the freeze time.
            if (!freezed)
            {
                if (isAttacking || isAirAttacking)
                {
                    attackTimer -= Time.deltaTime;
                }
            }

            if (attackTimer <= 0f)
            {
                _animator.SetBool("Attack", false);
                isAttacking = false;
                isAirAttacking = false;

                _animator.speed = 1;
            }
            else
            {
                _animator.SetBool("Attack", true);
            }

            // Example: an attack sets the timer to 0.2, so a queued follow-up starts after 0.1 s
            // of unfrozen time.
            if (attacks.Count > 0 && attackTimer <= .1F && !freezed)
            {
                attacks.Dequeue().Invoke(this);
                canFreeze = true;
            }
        }

        void GetAttacks()
        {
            Debug.Log("Eae?: " + _animator.GetCurrentAnimatorStateInfo(0).IsName("procAtk"));
            if (_player.GetButtonDown("Attack"))
            {

                // Presses made while layer 0 is in the "procAtk" state are dropped rather than
                // queued.
                if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("procAtk"))
                {
                    // Both run every time; grounded state decides which one queues an attack and
                    // resets the other counter.
                    Combo(); AirCombo();
                }
            }
        }

        void Freeze()
        {
            if (canFreeze)
            {
                canFreeze = false;
                StartCoroutine("FreezeRoutine");
            }
        }

        IEnumerator FreezeRoutine()
        {
            // defaultSpeed is captured before zeroing, so the speed in effect before the hit is
            // restored afterwards.
            freezed = true;
            float defaultSpeed = _animator.speed;

            animSpeed = 0f;
            _animator.speed = 0f;

            yield return new WaitForSecondsRealtime(freezeTime);
            _animator.speed = defaultSpeed;
            animSpeed = defaultSpeed;

            freezed = false;
        }

        #region Combo

        void Combo()
        {
            if (_unit.casting)
                return;

            if (_heroController.grounded)
            {
                airCombos = 1;

                // Each of the three steps queues the same attack; combos cycles 1, 2, 3, then back
                // to 1.
                if (combos == 1)
                {
                    attacks.Enqueue(_attack);
                }
                else if (combos == 2)
                {
                    attacks.Enqueue(_attack);
                }
                else if (combos == 3)
                {
                    attacks.Enqueue(_attack);
                }

                combos++;

                if (combos > 3)
                    combos = 1;




            }
        }

        void AirCombo()
        {
            if (_unit.casting)
                return;

            // Airborne and not crouched: airCombos alternates between 1 and 2, each press queuing
            // one air attack and resetting the ground counter.
            if (!_heroController.grounded && !_heroController.isCrouched)
            {
                combos = 1;

                if (airCombos == 1)
                {
                    attacks.Enqueue(_airAttack);
                    airCombos++;
                }
                else if (airCombos == 2)
                {
                    attacks.Enqueue(_airAttack);
                    airCombos++;
                }

                if (airCombos > 2)
                    airCombos = 1;
            }
        }

        void ResetAirCombo()
        {
            if (_heroController.grounded)
            {
                airCombos = 1;
            }
        }
        #endregion Combo
    }
}
