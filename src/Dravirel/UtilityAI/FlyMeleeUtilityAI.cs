/*
 * Runs a flying melee mob's decisions on the server by utility scoring. Each frame Update turns
 * vision, skill and health state into raw scores and maps each one through its AnimationCurve into
 * [0, 1]. A coroutine that restarts itself picks the best action from the registered list at a
 * fixed real-time interval. FixedUpdate then runs that action every physics step, setting the
 * Rigidbody2D velocity and facing. isBusy holds the current choice while a skill or hit reaction
 * runs, OnTakeHit swaps in Damage directly, and StopDamage reselects when the reaction ends; on
 * clients Start only makes the body kinematic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dravirel.AI;
using Mirror;
using UnityEngine;
using System.Linq;

namespace Dravirel.UtilityAI
{
    using Time = UnityEngine.Time;
    public class FlyMeleeUtilityAI : NetworkBehaviour
    {
        /// <summary>
        /// While true, SelectUtility returns without changing the action. Attack sets it from
        /// skill.isUsing, and Damage sets it until StopDamage clears it.
        /// </summary>
        public bool isBusy;
        public Utility attackUtility = new Utility();
        public AnimationCurve attackCurve;

        public Utility rushUtility = new Utility();
        public AnimationCurve rushCurve;

        public Utility fleeUtility = new Utility();
        public AnimationCurve fleeCurve;

        public Utility wanderingUtility = new Utility();
        public AnimationCurve wanderingCurve;
        public Utility chasingUtility = new Utility();
        public AnimationCurve chasingCurve;

        /// <summary>
        /// Candidates ranked by SelectUtility. Start appends the attack, rush, wandering and
        /// chasing utilities after any entries set in the inspector.
        /// </summary>
        [SerializeField] private List<Utility> _utilities = new List<Utility>();

        /// <summary>
        /// Delegate invoked every FixedUpdate. It is null until the first selection or hit, so no
        /// action runs before then.
        /// </summary>
        private UtilityAction currentUtility;
        private VisionService _vision;
        private Unit _unit;
        private Animator _animator;

        public bool facingLeft = true;

        #region Wandering
        [Header("Wandering")]
        public bool isChasing;
        public bool isWandering;
        /// <summary>
        /// Seconds a random wander heading is kept before Wandering rolls a new one.
        /// </summary>
        private float changeWanderTime = 5;
        private float lastWander;

        private Rigidbody2D _rb2d;
        /// <summary>
        /// Direction per axis (-1, 0 or 1), shared by all movement actions. Chasing, Rush and
        /// Attack overwrite these, and Wandering keeps using whatever they hold until its timer
        /// expires.
        /// </summary>
        private int wanderDir;
        private int wanderDirY;
        #endregion

        #region Attack
        [Header("Attack")]
        public MobSkill skill;
        public bool isAttacking;
        #endregion

        #region TakingDamage
        [Header("Damage")]
        public bool isTakingDamage;
        /// <summary>
        /// Length in scaled seconds of the hit reaction before StopDamage releases isBusy.
        /// </summary>
        public float timeTakingDamage = 0.75f;
        private float lastDamage;
        #endregion

        #region IA

        /// <summary>
        /// Real-time delay between two selections in ChooseBehaviourRoutine.
        /// </summary>
        public float chooseBehaviourTime3 = 0.8f;
        /// <summary>
        /// Random offset in [-20, 20] per mob, added to moveSpeed in every movement formula, so
        /// mobs of the same kind move at different speeds.
        /// </summary>
        private float speedVariation;

        /// <summary>
        /// Update calls this every server frame, just before EvaluateUtility reads the raw scores
        /// it writes.
        /// </summary>
        private void CalculateUtility()
        {
            // Modificação do valor de cada utilidade
            chasingUtility.value = CalculateChasingUtility();
            attackUtility.value = CalculateAttackUtility();
            rushUtility.value = CalculateRushUtility();
            fleeUtility.value = CalculateFleeUtility();
            wanderingUtility.value = CalculateWanderingUtility();
        }

        /// <summary>
        /// Each curve can return any float, so the clamp keeps every evaluatedValue in [0, 1] for
        /// SelectUtility to compare.
        /// </summary>
        private void EvaluateUtility()
        {
            chasingUtility.evaluatedValue = Mathf.Clamp 
            (chasingCurve.Evaluate(chasingUtility.value), 0, 1f);
            attackUtility.evaluatedValue = Mathf.Clamp
            (attackCurve.Evaluate(attackUtility.value), 0, 1f);
            rushUtility.evaluatedValue = Mathf.Clamp
            (rushCurve.Evaluate(rushUtility.value), 0, 1f);
            fleeUtility.evaluatedValue = Mathf.Clamp
            (fleeCurve.Evaluate(fleeUtility.value), 0, 1f);
            wanderingUtility.evaluatedValue = Mathf.Clamp
            (wanderingCurve.Evaluate(wanderingUtility.value), 0, 1f);
        }
        
        #region Calculate the Utility of the behaviours
        /// <summary>
        /// Seeing the target while out of attack range gives 1. Seeing it while in range gives 0,
        /// and being in range without sight gives -1, which the curve then maps.
        /// </summary>
        private float CalculateChasingUtility()
        {
            float see = _vision.canSeeTarget ? 1 : 0;
            float notInRange = _vision.isWithinAttackRange ? -1 : 0;

            return see + notInRange;
        }

        /// <summary>
        /// Gives 1 only when in range with the skill ready. In range on cooldown, or out of range
        /// with the skill ready, gives 0; out of range on cooldown gives -1.
        /// </summary>
        private float CalculateAttackUtility()
        {
            float inRange = _vision.isWithinAttackRange ? 1 : 0;
            float notInCooldown = skill.canUse ? 0 : -1;

            return inRange + notInCooldown;
        }

        /// <summary>
        /// Mirrors the attack score: 1 when in range while the skill cannot be used, and every
        /// other case clamps to 0.
        /// </summary>
        private float CalculateRushUtility()
        {
            float inRange = _vision.isWithinAttackRange ? 1 : 0;
            float inCooldown = skill.canUse ? -1 : 0;

            return Mathf.Clamp(inRange + inCooldown, 0f, 1f);
        }

        /// <summary>
        /// Both points share this mob's y, so only the horizontal gap counts; a target within 8
        /// units gives 1.
        /// </summary>
        private float CalculateKeepDistanceUtility()
        {
            if (_vision.target != null)
            {
                return Mathf.Clamp(Vector2.Distance(transform.position, new Vector2(_vision.target.position.x, transform.position.y)) <= 8 ? 1 : 0, 0, 1);
            }
            return 0;
        }

        /// <summary>
        /// Fraction of health lost: full health gives 1 - 1 = 0, and the score rises as currentHp
        /// falls.
        /// </summary>
        private float CalculateFleeUtility()
        {
            return 1 - (_unit.currentHp / _unit.hp);
        }

        private float CalculateWanderingUtility()
        {
            if (!_vision.canSeeTarget)
            {
                return 1;
            }
            
            return 0;
        }
        #endregion

        #endregion

        /// <summary>
        /// Action bindings, component lookups and the selection coroutine exist only on the server.
        /// A client only makes its body kinematic, so local physics does not move the mob.
        /// </summary>
        private void Start()
        {
            _rb2d = GetComponent<Rigidbody2D>();
            if (!isServer)  _rb2d.isKinematic = true;
            if (!isServer) return;
            attackUtility.action = Attack;
            rushUtility.action = Rush;
            fleeUtility.action = Flee;
            wanderingUtility.action = Wandering;
            chasingUtility.action = Chasing;

            _utilities.Add(attackUtility);
            _utilities.Add(rushUtility);
            _utilities.Add(wanderingUtility);
            _utilities.Add(chasingUtility);

            _vision = GetComponent<VisionService>();
            _unit = GetComponent<Unit>();
            _animator = GetComponent<Animator>();
            speedVariation = UnityEngine.Random.Range(-20f, 20f);
            // A hit reroutes the action to Damage whatever isBusy says.
            _unit.OnMobTakeHit += OnTakeHit;
            if (!isServer) return;
            StartCoroutine("ChooseBehaviourRoutine");
        }
        /// <summary>
        /// Scores refresh every rendered frame while selection runs on the slower coroutine tick,
        /// so each selection sees the latest values.
        /// </summary>
        private void Update()
        {
            if (!isServer) return;

            CalculateUtility();
            EvaluateUtility();
        }

        /// <summary>
        /// The active action overwrites the velocity on each physics step.
        /// </summary>
        private void FixedUpdate()
        {
            if (!isServer) return;

            if (currentUtility != null)
            {
                currentUtility.Invoke();
            }
        }

        #region Behaviour controller

        /// <summary>
        /// Sorts by evaluatedValue (LINQ ordering is stable) and compares only the top two entries.
        /// A strictly higher score wins; on a tie the higher priority wins, and equal priorities
        /// keep the entry added earlier. Example: wandering and chasing both at 0.9 sort as
        /// wandering then chasing; with priorities 1 and 2, Chasing is chosen.
        /// </summary>
        private void SelectUtility()
        {
            //Bloqueia a mudança de comportamento durante a função
            if (isBusy) return;

            //Ordena de forma decrescente
            List<Utility> list = _utilities.OrderByDescending(u => u.evaluatedValue).ToList();
            // Indexing requires at least two registered utilities, otherwise it throws.
            Utility first = list[0];
            Utility second = list[1];

            if (first.evaluatedValue > second.evaluatedValue)
            {
                currentUtility = first.action;
            }
            else
            {
                if (first.priority >= second.priority)
                {
                    currentUtility = first.action;
                }
                else
                {
                    currentUtility = second.action;
                }
            }
        }

        /// <summary>
        /// Waits in unscaled time, so Time.timeScale does not slow selection. It then starts a
        /// fresh copy of itself by name, which keeps the loop going.
        /// </summary>
        public IEnumerator ChooseBehaviourRoutine()
        {
            yield return new WaitForSecondsRealtime(chooseBehaviourTime3);
            SelectUtility();
            StartCoroutine("ChooseBehaviourRoutine");
        }
        #endregion

        #region Behaviours

        /// <summary>
        /// Stops dead while paralized or snared. Once changeWanderTime has passed since lastWander,
        /// it rolls a 50/50 sign on each axis and faces that way. Speed per axis is (moveSpeed +
        /// speedVariation) * 0.75 * fixedDeltaTime; for example 100 * 0.75 * 0.02 = 1.5.
        /// </summary>
        private void Wandering()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0, 0);
                return;
            }
            isChasing = false;
            if (lastWander + changeWanderTime < Time.time)
            {
                isWandering = false;
            }

            if (!isWandering)
            {
                isWandering = true;
                wanderDir = UnityEngine.Random.Range(0, 100) >= 50 ? 1 : -1;
                wanderDirY = UnityEngine.Random.Range(0, 100) >= 50 ? 1 : -1;
                lastWander = Time.time;

                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
            }

            _rb2d.velocity =
                new Vector2(wanderDir * (_unit.moveSpeed + speedVariation) * 0.75f * Time.fixedDeltaTime, 
                    wanderDirY * (_unit.moveSpeed + speedVariation) * 0.75f * Time.fixedDeltaTime);
        }

        /// <summary>
        /// Steers toward the target with dead zones of 1.5 units horizontally and 0.5 vertically,
        /// inside which that axis stops. Factors are 1.2 horizontally and 0.5 vertically. Example:
        /// a target 4 units left and 0.3 above gives wanderDir -1 and wanderDirY 0.
        /// </summary>
        private void Chasing()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0, 0);
                return;
            }
            isChasing = true;
            if (_vision.target == null)
            {
                // With no target only horizontal motion is zeroed, and the current vertical
                // velocity is kept.
                _rb2d.velocity = new Vector2(0, _rb2d.velocity.y);
                return;
            }

            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 1.5f)
            {
                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
            }
            else
            {
                wanderDir = 0;
            }
            
            if (Mathf.Abs(_vision.target.transform.position.y - transform.position.y) > 0.5f)
            {
                wanderDirY = transform.position.y >= _vision.target.position.y ? -1 : 1;
            }
            else
            {
                wanderDirY = 0;
            }

            FlipTo(new Vector2(transform.position.x + wanderDir, 0));

            _rb2d.velocity =
                new Vector2(this.wanderDir * (_unit.moveSpeed + speedVariation) * 1.2f * Time.fixedDeltaTime,
                    this.wanderDirY * (_unit.moveSpeed + speedVariation) * 0.5f * Time.fixedDeltaTime);
        }

        /// <summary>
        /// Stops, turns toward the target and starts the skill only when it is not already running.
        /// isBusy then copies skill.isUsing every physics step, so selection stays on Attack until
        /// the skill ends.
        /// </summary>
        private void Attack()
        {
            isChasing = false;
            _rb2d.velocity = Vector2.zero;

            if (!skill.isUsing && _vision.target != null)
            {

                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
                FlipTo(new Vector2(transform.position.x + wanderDir, 0));

                skill.Use();
            }

            isBusy = skill.isUsing;
        }

        /// <summary>
        /// Moves like Chasing but with a 0.5-unit horizontal dead zone and a factor of 0.5 on both
        /// axes.
        /// </summary>
        private void Rush()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0, 0);
                return;
            }
            isChasing = true;
            if (_vision.target == null)
            {
                _rb2d.velocity = new Vector2(0, _rb2d.velocity.y);
                return;
            }

            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 0.5f)
            {
                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
            }
            else
            {
                wanderDir = 0;
            }
            
            if (Mathf.Abs(_vision.target.transform.position.y - transform.position.y) > 0.5f)
            {
                wanderDirY = transform.position.y >= _vision.target.position.y ? -1 : 1;
            }
            else
            {
                wanderDirY = 0;
            }

            FlipTo(new Vector2(transform.position.x + wanderDir, 0));

            _rb2d.velocity =
                new Vector2(this.wanderDir * (_unit.moveSpeed + speedVariation) * 0.5f * Time.fixedDeltaTime,
                    this.wanderDirY * (_unit.moveSpeed + speedVariation) * 0.5f * Time.fixedDeltaTime);
        }

        private void Flee()
        {

        }

        /// <remarks>NOT USED to a Melee</remarks>
        private void KeepDistance()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0, 0);
                return;
            }
            FlipTo(new Vector2(transform.position.x + wanderDir, 0));

            _rb2d.velocity =
                new Vector2(this.wanderDir * (_unit.moveSpeed + speedVariation) * 0.9f * Time.fixedDeltaTime, 0);
        }




        /// <summary>
        /// Faces left (scale.x = 1) when pos is left of the mob, otherwise right (scale.x = -1).
        /// Equal x counts as right, so a wanderDir of 0 turns the mob right. facingLeft skips the
        /// write when the mob already faces that way, and any other x scale magnitude is replaced
        /// by 1.
        /// </summary>
        public void FlipTo(Vector2 pos)
        {
            Vector3 scale = transform.localScale;
            if (transform.position.x > pos.x)
            {
                if (!facingLeft)
                {
                    scale.x = 1f;
                    facingLeft = true;
                }
            }
            else
            {
                if (facingLeft)
                {
                    scale.x = -1f;
                    facingLeft = false;
                }
            }

            transform.localScale = scale;
        }

        /// <summary>
        ///     OnTakeDmg call function, react to hit
        /// </summary>
        public void OnTakeHit()
        {
            // Assigned directly rather than through SelectUtility, so a hit interrupts whatever
            // action is running.
            currentUtility = Damage;

            // Barra as skills no cancelamento
            skill.Cancel();
        }

        /// <summary>
        /// The isTakingDamage guard lets the body run once per reaction. Later FixedUpdate calls
        /// and hits during the reaction do nothing, so the timer is not extended. It restarts
        /// StopDamage by name, zeroes velocity and sets the animator's Damage flag.
        /// </summary>
        public void Damage()
        {
            if (!isTakingDamage)
            {
                isTakingDamage = true;
                StopCoroutine("StopDamage");
                skill.Cancel();
                _rb2d.velocity = Vector2.zero;
                lastDamage = Time.fixedDeltaTime;
                isBusy = true;
                _animator.SetBool("Damage", true);
                StartCoroutine("StopDamage");
            }
        }

        /// <summary>
        /// Waits in scaled time, unlike the selection loop. It then releases isBusy and selects at
        /// once, so Damage is replaced without waiting for the next tick.
        /// </summary>
        public IEnumerator StopDamage()
        {
            yield return new WaitForSeconds(timeTakingDamage);
            isBusy = false;
            isTakingDamage = false;
            SelectUtility();
            _animator.SetBool("Damage", false);
        }

        #endregion
    }
}
