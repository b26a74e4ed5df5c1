/*
 * Runs a server-side utility AI for a ground mob whose attack score depends on a summon
 * controller's minion count. Every Update scores five behaviours (chase, attack, rush, flee,
 * wander) from vision flags, skill readiness, minion count and health. Each raw score is then
 * passed through its AnimationCurve into evaluatedValue. Every chooseBehaviourTime3 real-time
 * seconds a coroutine picks the utility with the highest weight, unless isBusy is set. FixedUpdate
 * invokes the chosen action delegate each physics step, and that delegate drives the Rigidbody2D,
 * the facing and the skill. A hit from Unit.OnMobTakeHit swaps in a Damage action that holds
 * isBusy for timeTakingDamage seconds before a new choice is made. On clients the body is made
 * kinematic and none of the logic runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dravirel.Network;
using TordeVel.Movement;
using Rewired;
using Mirror;
using UnityEngine;

namespace Dravirel.UtilityAI
{
    using Time = UnityEngine.Time;
    public class GroundSummonerUtilityAI : NetworkBehaviour
    {
        /// <summary>
        /// When true, FlipTo returns without touching the scale.
        /// </summary>
        public bool lockFlip;
        /// <summary>
        /// While true SelectUtility keeps the current action. Attack sets it for as long as the
        /// skill is in use, and Damage sets it until StopDamage runs.
        /// </summary>
        public bool isBusy;
        public AnimationCurve attackCurve;
        public AnimationCurve rushCurve;
        public AnimationCurve fleeCurve;
        public AnimationCurve wanderingCurve;
        public AnimationCurve chasingCurve;
        
        public Utility attackUtility = new Utility();
        public Utility rushUtility = new Utility();
        public Utility fleeUtility = new Utility();
        public Utility wanderingUtility = new Utility();
        public Utility chasingUtility = new Utility();
        
        // Actions
        private UtilityAction currentUtility;
        [SerializeField]
        List<Utility> _utilities = new List<Utility>();

        private Dravirel.AI.VisionService _vision;
        private Unit _unit;
        private Animator _animator;
        private Scapegoat _scapegoat;
        
        [Header("Wandering")] 
        public bool isChasing;
        public bool isWandering; 
        private float lastWander;
        /// <summary>
        /// Seconds after which Wandering rolls a new direction.
        /// </summary>
        private float changeWanderTime = 5f;
        private Rigidbody2D _rb2d;
        private int wanderDir;

        
        
        [Header("Attack")] 
        public Dravirel.DefinitiveCombat.SummonController summonController;
        public Dravirel.AI.MobSkill skill; 
        public bool isAttacking;

        [Header("Damage")] 
        public bool isTakingDamage; 
        public float timeTakingDamage = 1.5f;
        private float lastDamage;
        
        public float chooseBehaviourTime3 = 0.8f;
        
        public bool facingLeft = true;
        /// <summary>
        /// Per-instance offset between -20 and 20 added to moveSpeed, so mobs with the same stats
        /// move at slightly different speeds.
        /// </summary>
        private float speedVariation = 0f;
        


        /// <summary>
        /// Raw scores must be refreshed before EvaluateUtility maps them, and Update calls the two
        /// in that order.
        /// </summary>
        void CalculateUtility()
        {
            chasingUtility.value = CalculateChasingUtility();
            attackUtility.value = CalculateAttackUtility();
            rushUtility.value = CalculateRushUtility();
            fleeUtility.value = CalculateFleeUtility();
            wanderingUtility.value = CalculateWanderingUtility();

        }

        /// <summary>
        /// These curve outputs are not clamped, so a curve that leaves [0,1] passes its value
        /// straight into the selection.
        /// </summary>
        void EvaluateUtility()
        {
            chasingUtility.evaluatedValue = chasingCurve.Evaluate(chasingUtility.value);
            attackUtility.evaluatedValue = attackCurve.Evaluate(attackUtility.value);
            rushUtility.evaluatedValue = rushCurve.Evaluate(rushUtility.value);
            fleeUtility.evaluatedValue = fleeCurve.Evaluate(fleeUtility.value);
            wanderingUtility.evaluatedValue = wanderingCurve.Evaluate(wanderingUtility.value);
        }
        
        /// <summary>
        /// Scores 1 when the target is seen but not in attack range and 0 once it is in range (1 -
        /// 1). It scores -1 if the target is in range but not seen.
        /// </summary>
        float CalculateChasingUtility()
        {
            float result = 0f;
            float seeRange = _vision.canSeeTarget ? 1f : 0f;
            float attackRange = _vision.isWithinAttackRange ? -1f : 0f;
            result += seeRange;
            result += attackRange;
            return result;
        }
        
        
        /// <summary>
        /// The range flag adds 1 when the target is in range and a skill that cannot be used takes
        /// 1 away, so the score reaches 1 exactly when the target is in range and the skill is ready.
        /// </summary>
        float CalculateAttackUtility()
        {
            // The minion ratio is added after the range and skill terms, then the sum is clamped
            // to [0,1]. With range 1 and a ready skill the score is already 1 and the ratio cannot
            // raise it. When the range and skill terms cancel or are both 0, the clamped ratio
            // alone is the score.
            float result = 0f;
            float isWithinAttackRange = _vision.isWithinAttackRange  ? 1f : 0f;
            float canUseSkill = skill.canUse ? 0f : -1f;
            float summonAbility = summonController.minionCount / summonController.maxMinions;
            result += isWithinAttackRange;
            result += canUseSkill;
            result += summonAbility;
            return Mathf.Clamp(result, 0f, 1f);
        }
        /// <summary>
        /// Scores +1 for the target in range, -1 for a ready skill and +1 for a full minion count,
        /// then clamps. In range with the skill on cooldown gives 1; out of range, ready and not
        /// full gives -1, clamped to 0.
        /// </summary>
        float CalculateRushUtility()
        {
            float result = 0f;
            float isWithinAttackRange = _vision.isWithinAttackRange  ? 1f : 0f;
            float canUseSkill = skill.canUse ? -1f : 0f;
            float summonAbility =  summonController.minionCount >= summonController.maxMinions ? 1f : 0f;
            result += isWithinAttackRange;
            result += canUseSkill;
            result += summonAbility;
            return Mathf.Clamp(result, 0f, 1f);
        }
        
        /// <summary>
        /// Rises as health falls and is 0 at full health (currentHp equal to hp).
        /// </summary>
        float CalculateFleeUtility()
        {
            float result = 0f;
            result = 1f - (_unit.currentHp/ _unit.hp);
            return result;
           
        }
        
        /// <summary>
        /// Wandering wins only by having nothing to look at: 1 with no visible target, else 0.
        /// </summary>
        float CalculateWanderingUtility()
        {
            float result = 0f;
            if (!_vision.canSeeTarget)
            {
                return 1f;
            }

            return 0f;
        }
        
        #region Unity Defaults

        /// <summary>
        /// Clients make the body kinematic so their physics does not move a mob that only the
        /// server simulates.
        /// </summary>
        void Start()
        {
            _rb2d = GetComponent<Rigidbody2D>();
            if (!isServer)
            {
                _rb2d.isKinematic = true;
            }

            if (!isServer)
            {
                return;
            }
            
            // Each Utility pairs its score with the method to run when it is chosen.
            attackUtility.action += Attack;
            rushUtility.action += Rush;
            fleeUtility.action += Flee;
            wanderingUtility.action += Wandering;
            chasingUtility.action += Chasing;
            // SelectUtility indexes the sorted list up to [1], so it needs at least two entries.
            _utilities.Add(attackUtility);
            _utilities.Add(rushUtility);
            _utilities.Add(fleeUtility);
            _utilities.Add(wanderingUtility);
            _utilities.Add(chasingUtility);
            

            _vision = GetComponent<Dravirel.AI.VisionService>();
            _unit = GetComponent<Unit>();
            _scapegoat = GetComponent<Scapegoat>();
            _animator = GetComponent<Animator>();
            // Range with a float argument returns a float anywhere from -20 to 20.
            speedVariation = UnityEngine.Random.Range(-20, 20f);
            // Hits reach the AI through this event and bypass the timed selection.
            _unit.OnMobTakeHit += OnTakeHit;
            // Action -> ChooseAction -> Action
            if (!isServer)
            {
                return;
            }
            // Started by name; each run waits, selects, then starts a fresh copy of itself, which
            // keeps selection going for the object's lifetime.
            StartCoroutine("ChooseBehaviourRoutine");
        }
        
        void Update()
        {
            if (!isServer)
            {
                return;
            }
            // Scores are refreshed every frame, but they only take effect when the coroutine next
            // calls SelectUtility.
            CalculateUtility();
            EvaluateUtility();
        }
        
        void FixedUpdate()
        {
            if (!isServer)
            {
                return;
            }
            if (currentUtility != null)
            {
                // Actions run in FixedUpdate because they set Rigidbody2D velocity directly.
                currentUtility.Invoke();
            }
        }

        #endregion

        /// <summary>
        /// WaitForSecondsRealtime keeps the decision rate independent of Time.timeScale.
        /// </summary>
        public IEnumerator ChooseBehaviourRoutine()
        {
            yield return new WaitForSecondsRealtime(chooseBehaviourTime3);
            SelectUtility();
            StartCoroutine("ChooseBehaviourRoutine");
        }

        /// <summary>
        /// Returns early while busy, so an attack in progress or a damage stun keeps control until
        /// it clears isBusy.
        /// </summary>
        void SelectUtility()
        {
            if (isBusy)
            {
                return;
            }

            // Sort by curve weight, highest first; the runner-up is compared with the best, and
            // the priority fields decide only when the two weights are equal.
            List<Utility> _orderedUtilities = _utilities.OrderByDescending(u=>u.evaluatedValue).ToList();
            
            Utility bestUtility = _orderedUtilities[0];
            Utility secondBestUtility = _orderedUtilities[1];

            // A strictly higher weight wins outright.
            if (bestUtility.evaluatedValue > secondBestUtility.evaluatedValue)
            {
                currentUtility = bestUtility.action;
                return;
            }
            
            // On a tie the higher priority wins and equal priorities keep the first. With attack
            // and rush both at 1 and priorities 0 and 3, rush is chosen. Only the top two are
            // compared, so a third utility with the same weight is never considered.
            if (bestUtility.priority >= secondBestUtility.priority)
            {
                currentUtility = bestUtility.action;
                return;
            }
            
            currentUtility = secondBestUtility.action;
        }

        void MockAction()
        {
            Debug.Log("BETAAAAAAAAAA1");
        }

        /// <summary>
        /// When paralised or snared, horizontal speed drops to zero and vertical speed is kept, so
        /// gravity still applies.
        /// </summary>
        void Wandering()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 0f);
                }
                return;
            }

            isChasing = false;
            // Forces a new direction roll once changeWanderTime seconds have passed since the last
            // one.
            if (lastWander + changeWanderTime < Time.time)
            {
                isWandering = false;
            }

            if (!isWandering)
            {
                isWandering = true;
                // Range(0, 100) with ints yields 0 to 99, so each direction has an even chance.
                wanderDir = UnityEngine.Random.Range(0, 100) >= 50 ? 1 : -1;
                lastWander = Time.time;
                _scapegoat.TurnOn();
                FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
            }

            if (_animator != null)
            {
                _animator.SetFloat("Speed", 1f);
            }
            // Speed is (moveSpeed + variation) x 0.75 x fixedDeltaTime. For example 100 x 0.75 x
            // 0.02 gives 1.5 units per second.
            _rb2d.velocity = new Vector2((wanderDir * (_unit.moveSpeed + speedVariation) *0.75f * Time.fixedDeltaTime), _rb2d.velocity.y);
        }

        /// <summary>
        /// Moves toward the target at 1.25 times the speed factor until it is within 1.5 units
        /// horizontally, then stands still.
        /// </summary>
        void Chasing()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 0f);
                }
                return;
            }
            
            isChasing = true;
            if (_vision.target == null)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 0f);
                }

                return;
            }
            
            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 1.5f)
            {
                wanderDir = (transform.position.x >= _vision.target.position.x ? -1 : 1);
                _scapegoat.TurnOn();
                FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 1f);
                }
                _rb2d.velocity = new Vector2((wanderDir * (_unit.moveSpeed + speedVariation) *1.25f* Time.fixedDeltaTime), _rb2d.velocity.y);
                    return;
            }

            _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
            _scapegoat.TurnOff();
            if (_animator != null)
            {
                _animator.SetFloat("Speed", 0f);
            }

        }

        /// <summary>
        /// Stops on both axes, faces the target and fires the skill if it is not already running.
        /// isBusy then mirrors skill.isUsing, so a new selection waits until the skill ends.
        /// </summary>
        void Attack()
        {
            if (_animator != null)
            {
                _animator.SetFloat("Speed", 0f);
            }

            isChasing = false;
            _rb2d.velocity = Vector2.zero;
            if (!skill.isUsing && _vision.target != null)
            {
                wanderDir = (transform.position.x >= _vision.target.position.x ? -1 : 1);
                _scapegoat.TurnOff();
                FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
                skill.Use();
            }

            isBusy = skill.isUsing; 
        }
        
        /// <summary>
        /// Closes in at half the speed factor to within 0.5 units, tighter than Chasing's 1.5.
        /// </summary>
        void Rush()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 0f);
                }
                return;
            }
            
            isChasing = true;
            if (_vision.target == null)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 0f);
                }
                return;
            }
            
            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 0.5f)
            {
                wanderDir = (transform.position.x >= _vision.target.position.x ? -1 : 1);
                _scapegoat.TurnOn();
                FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 1f);
                }
                _rb2d.velocity = new Vector2((wanderDir * (_unit.moveSpeed + speedVariation) *0.5f* Time.fixedDeltaTime), _rb2d.velocity.y);
                return;
            }
            
            _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
            _scapegoat.TurnOff();
            if (_animator != null)
            {
                _animator.SetFloat("Speed", 0f);
            }
        }

        void Flee()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 0f);
                }
                return;
            }
            
            if (_vision.target == null)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 0f);
                }
                return;
            }
            // Fleeing does not hold busy, so each decision tick can switch away from it.
            isBusy = false;
            // The direction is reversed compared with Chasing, so the mob moves away from the
            // target.
            wanderDir = (transform.position.x >= _vision.target.position.x ? 1 : -1);
            _scapegoat.TurnOn();
            FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
            if (_animator != null)
            {
                _animator.SetFloat("Speed", 1f);
            }
            _rb2d.velocity = new Vector2((wanderDir * (_unit.moveSpeed + speedVariation) *0.5f* Time.fixedDeltaTime), _rb2d.velocity.y);
        }
        
        
        
        
        /// <summary>
        /// Only the x sign of localScale changes: 1 faces left and -1 faces right. It is written
        /// only when the facing actually changes, and the y and z components are kept.
        /// </summary>
        public void FlipTo(Vector2 pos)
        {
            if (lockFlip)
            {
                return;
            }
            Vector3 currentScale = transform.localScale;

            if (transform.position.x > pos.x)
            {
                if (!facingLeft)
                {
                    currentScale.x = 1;
                    facingLeft = true;
                }
            }
            else
            {
                if (facingLeft)
                {
                    currentScale.x = -1;
                    facingLeft = false;
                }
            }

            transform.localScale = currentScale;
        }

        /// <summary>
        /// Replaces the current action directly, ignoring isBusy and the selection timer.
        /// </summary>
        public void OnTakeHit()
        {
            currentUtility = new UtilityAction(Damage);
            skill.Cancel();
        }

        /// <summary>
        /// Runs every FixedUpdate while it is the current action, but only the first call starts
        /// the stun. Later calls just keep the animator speed at 0.
        /// </summary>
        public void Damage()
        {
            if (!isTakingDamage)
            {
                isTakingDamage = true;
                StopCoroutine("StopDamage");
                _scapegoat.TurnOff();
                skill.Cancel();
                _rb2d.velocity = Vector2.zero;
                lastDamage = Time.time;
                isBusy = true;
                if (_animator != null)
                {
                    _animator.SetBool("Damage", true);
                }
                StartCoroutine("StopDamage");
            }
            if (_animator != null)
            {
                _animator.SetFloat("Speed", 0f);
            }
        }

        /// <summary>
        /// Uses scaled time, unlike the decision routine. After the wait it clears the flags and
        /// selects immediately, so Damage stops being the action without waiting for the next
        /// decision tick.
        /// </summary>
        public IEnumerator StopDamage()
        {
            yield return new WaitForSeconds(timeTakingDamage);
                isBusy = false;
                isTakingDamage = false;
                SelectUtility();
                if (_animator != null)
                {
                    _animator.SetBool("Damage", false);
                }
        }
    }
}
