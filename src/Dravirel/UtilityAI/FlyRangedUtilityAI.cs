/*
 * Runs a flying ranged mob's decisions on the server by utility scoring, with the same scheme as
 * the melee variant plus a keep-distance utility. Update scores vision, skill and health state
 * each frame and maps each score through a curve into [0, 1]. A self-restarting coroutine picks
 * the top action from five registered utilities. FixedUpdate runs the chosen action each physics
 * step: wandering, chasing, rushing, backing off horizontally from a close target, or firing a
 * projectile at the target's position. isBusy and the Damage/StopDamage pair lock selection during
 * skills and hit reactions.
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
    public class FlyRangedUtilityAI : NetworkBehaviour
    {
        /// <summary>
        /// Makes SelectUtility a no-op. It follows skill.isUsing during Attack and is held true by
        /// Damage until StopDamage runs.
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
        public Utility keepDistanceUtility = new Utility();
        public AnimationCurve keepDistanceCurve;

        /// <summary>
        /// Selection candidates. Start appends attack, rush, wandering, chasing and keep-distance
        /// after any entries set in the inspector.
        /// </summary>
        [SerializeField] private List<Utility> _utilities = new List<Utility>();

        /// <summary>
        /// Invoked each FixedUpdate once set by SelectUtility or OnTakeHit; while null, no action
        /// runs.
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
        /// Seconds before Wandering discards its heading and rolls a new one.
        /// </summary>
        private float changeWanderTime = 5;
        private float lastWander;

        private Rigidbody2D _rb2d;
        /// <summary>
        /// Per-axis direction shared by all movement actions. Wandering reuses whatever Chasing,
        /// Rush, Attack or KeepDistance left here until its five-second timer runs out.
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
        /// Scaled seconds the hit reaction lasts before StopDamage lets selection resume.
        /// </summary>
        public float timeTakingDamage = 0.75f;
        private float lastDamage;
        #endregion

        #region IA

        /// <summary>
        /// Real-time gap between selections in ChooseBehaviourRoutine.
        /// </summary>
        public float chooseBehaviourTime3 = 0.8f;

        ///Variação da velocidade de cada mob
        private float speedVariation;

        /// <summary>
        /// Update calls this each server frame, and EvaluateUtility then reads the raw scores it
        /// writes.
        /// </summary>
        private void CalculateUtility()
        {
            // Modificação do valor de cada utilidade
            chasingUtility.value = CalculateChasingUtility();
            attackUtility.value = CalculateAttackUtility();
            rushUtility.value = CalculateRushUtility();
            fleeUtility.value = CalculateFleeUtility();
            wanderingUtility.value = CalculateWanderingUtility();
            keepDistanceUtility.value = CalculateKeepDistanceUtility();
        }

        /// <summary>
        /// The clamp keeps every evaluatedValue in [0, 1] whatever the curve returns, so
        /// SelectUtility compares values on one scale.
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
            keepDistanceUtility.evaluatedValue = Mathf.Clamp
                (keepDistanceCurve.Evaluate(keepDistanceUtility.value), 0, 1f);
        }
        
        #region Calculate the Utility of the behaviours
        /// <summary>
        /// Gives 1 when the target is visible but out of range, 0 when it is visible and in range,
        /// and -1 when it is in range but not visible.
        /// </summary>
        private float CalculateChasingUtility()
        {
            float see = _vision.canSeeTarget ? 1 : 0;
            float notInRange = _vision.isWithinAttackRange ? -1 : 0;
            
            return see + notInRange;
        }

        /// <summary>
        /// Gives 1 when the target is in range and the skill can be used. Losing either condition
        /// gives 0, and losing both gives -1.
        /// </summary>
        private float CalculateAttackUtility()
        {
            float inRange = _vision.isWithinAttackRange ? 1 : 0;
            float notInCooldown = skill.canUse ? 0 : -1;
            
            return inRange + notInCooldown;
        }

        /// <summary>
        /// Gives 1 only when in range while the skill cannot be used; all other sums clamp to 0.
        /// </summary>
        private float CalculateRushUtility()
        {
            float inRange = _vision.isWithinAttackRange ? 1 : 0;
            float inCooldown = skill.canUse ? -1 : 0;
            
            return Mathf.Clamp(inRange + inCooldown, 0f, 1f);
        }

        /// <summary>
        /// The second point takes this mob's own y, so only horizontal distance matters. A target
        /// within 8 units gives 1, farther gives 0, and no target gives 0.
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
        /// Share of health missing. At full health currentHp / hp is 1, so the score is 0.
        /// </summary>
        private float CalculateFleeUtility()
        {
            return 1 - (_unit.currentHp / _unit.hp);
        }

        /// <summary>
        /// Gives 1 whenever the target is not visible, otherwise 0.
        /// </summary>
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
        /// Only the server binds actions, looks up components and starts selection. Clients make
        /// the body kinematic and return.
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
            keepDistanceUtility.action = KeepDistance;

            _utilities.Add(attackUtility);
            _utilities.Add(rushUtility);
            _utilities.Add(wanderingUtility);
            _utilities.Add(chasingUtility);
            _utilities.Add(keepDistanceUtility);
            
            _vision = GetComponent<VisionService>();
            _unit = GetComponent<Unit>();
            _animator = GetComponent<Animator>();
            speedVariation = UnityEngine.Random.Range(-20f, 20f);
            // Hit events send control straight to Damage without going through selection.
            _unit.OnMobTakeHit += OnTakeHit;
            if (!isServer) return;
            StartCoroutine("ChooseBehaviourRoutine");
        }
        /// <summary>
        /// Scores are refreshed every frame, ahead of the less frequent selection tick.
        /// </summary>
        private void Update()
        {
            if (!isServer) return;

            CalculateUtility();
            EvaluateUtility();
        }

        /// <summary>
        /// The chosen action sets the Rigidbody2D velocity anew on each physics step.
        /// </summary>
        public void FixedUpdate()
        {
            if (!isServer) return;

            if (currentUtility != null)
            {
                currentUtility.Invoke();
            }
        }

        #region Behaviour controller

        /// <summary>
        /// Orders by evaluatedValue with LINQ's stable sort and looks only at the top two. A higher
        /// score wins outright; on a tie the higher priority wins, and equal priorities keep the
        /// earlier entry. Example: attack and keep-distance tied at 1 with equal priority sort
        /// attack first, so Attack is chosen.
        /// </summary>
        private void SelectUtility()
        {
            //Bloqueia a mudança de comportamento durante a função
            if (isBusy) return;

            //Ordena de forma decrescente
            List<Utility> list = _utilities.OrderByDescending(u => u.evaluatedValue).ToList();
            // The list must hold at least two utilities for this indexing to succeed.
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
        /// Uses unscaled time, so selection continues even when Time.timeScale is 0. It then starts
        /// a new copy of itself by name.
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
        /// Freezes while paralized or snared. After changeWanderTime seconds it rolls a random sign
        /// per axis and faces it, moving each axis at (moveSpeed + speedVariation) * 0.75 *
        /// fixedDeltaTime.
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
        /// Heads for the target with a 1.5-unit horizontal and 0.5-unit vertical dead zone, at
        /// factor 2 on both axes. Example: moveSpeed 100, speedVariation 10, fixedDeltaTime 0.02
        /// gives 110 * 2 * 0.02 = 4.4 per axis.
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
                // With no target the horizontal speed is zeroed and the vertical velocity is kept
                // as it is.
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
                new Vector2(this.wanderDir * (_unit.moveSpeed + speedVariation) * 2 * Time.fixedDeltaTime,
                            this.wanderDirY * (_unit.moveSpeed + speedVariation) * 2 * Time.fixedDeltaTime);
        }

        /// <summary>
        /// Stops and faces the target. If the skill is idle, it fires a projectile at the target's
        /// position at that moment. isBusy follows skill.isUsing each step, so selection stays on
        /// Attack while the skill runs.
        /// </summary>
        private void Attack()
        {
            isChasing = false;
            _rb2d.velocity = Vector2.zero;

            if (!skill.isUsing && _vision.target != null)
            {

                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
                FlipTo(new Vector2(transform.position.x + wanderDir, 0));

                skill.UseProjectile(_vision.target.position);
            }

            isBusy = skill.isUsing;
        }

        /// <summary>
        /// Like Chasing but with a 0.5-unit dead zone on both axes and the same factor of 2.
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
                new Vector2(this.wanderDir * (_unit.moveSpeed + speedVariation) * 2 * Time.fixedDeltaTime,
                            this.wanderDirY * (_unit.moveSpeed + speedVariation) * 2 * Time.fixedDeltaTime);
        }

        private void Flee()
        {

        }

        /// <summary>
        /// Backs away horizontally when the target is closer than 5 units, holds position
        /// horizontally otherwise, and always sets vertical velocity to 0. Example: a target 3
        /// units to the left gives wanderDir 1, so the mob moves right and turns to face right.
        /// </summary>
        private void KeepDistance()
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
            // Between 5 and 8 units the keep-distance score can still be 1, but this branch sets
            // wanderDir to 0, so the mob holds position.
            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) < 5)
            {
                wanderDir = transform.position.x >= _vision.target.position.x ? 1 : -1;
            }
            else
            {
                wanderDir = 0;
            }
            FlipTo(new Vector2(transform.position.x + wanderDir, 0));

            _rb2d.velocity =
                new Vector2(this.wanderDir * (_unit.moveSpeed + speedVariation) * 0.9f * Time.fixedDeltaTime,  0);
        }

        /// <summary>
        /// Left of the mob means face left (scale.x = 1); equal or right means face right (scale.x
        /// = -1). facingLeft prevents a rewrite when nothing changes, and the x scale is forced to
        /// magnitude 1.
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
        ///     OnTakeDmg call function, react do hit
        /// </summary>
        public void OnTakeHit()
        {
            // Direct assignment skips isBusy, so the reaction starts on the next physics step even
            // mid-attack.
            currentUtility = Damage;
            //Barra as skills no cancelamento
            skill.Cancel();
        }

        /// <summary>
        /// isTakingDamage makes the body run once per reaction. Repeated FixedUpdate calls and
        /// further hits do nothing until StopDamage clears the flag. It then restarts the
        /// StopDamage timer by name, stops the body, locks selection and sets the animator's Damage
        /// flag.
        /// </summary>
        public void Damage()
        {
            if (!isTakingDamage)
            {
                isTakingDamage = true;
                StopCoroutine("StopDamage");
                skill.Cancel();
                _rb2d.velocity = Vector2.zero;
                lastDamage = Time.time;
                isBusy = true;
                _animator.SetBool("Damage", true);
                StartCoroutine("StopDamage");
            }
        }

        /// <summary>
        /// After timeTakingDamage scaled seconds it unlocks selection and picks an action at once
        /// rather than waiting for the next tick, then clears the animation flag.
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
