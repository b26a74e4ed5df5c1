/*
 * Runs a ground ranged mob's behaviour on the server with the same score, select and act loop as
 * the melee mob. It adds a keep-distance behaviour and fires a projectile at the target's
 * position. Update writes raw scores and clamps each curve result to 0..1. ChooseBehaviourRoutine
 * ranks the list every chooseBehaviourTime3 real seconds, and FixedUpdate runs the chosen action.
 * Attack and Damage hold isBusy to freeze ranking. A hit event switches to Damage until StopDamage
 * reselects.
 */
using TordeVel.Movement;
using Mirror;
using Dravirel.AI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dravirel.UtilityAI
{
    using Time = UnityEngine.Time;
    public class GroundRangedUtilityAI : NetworkBehaviour
    {
        /// <summary>
        /// When true, SelectUtility keeps the current action. Attack, Flee, Damage and StopDamage
        /// write it.
        /// </summary>
        public bool isBusy;

        public Utility attackUtility = new Utility ();
        public Utility rushUtility = new Utility();
        public Utility fleeUtility = new Utility();
        public Utility wanderingUtility = new Utility();
        public Utility chasingUtility = new Utility();
        /// <summary>
        /// Scores 1 while the target is within 8 units horizontally. Its action backs the mob away.
        /// </summary>
        public Utility keepDistanceUtility = new Utility();

        /// <summary>
        /// EvaluateUtility clamps each curve's output to 0..1, so values beyond that range rank as
        /// the bound.
        /// </summary>
        public AnimationCurve attackCurve;
        public AnimationCurve rushCurve;
        public AnimationCurve fleeCurve;
        public AnimationCurve wanderingCurve;
        public AnimationCurve chasingCurve;
        public AnimationCurve keepDistanceCurve;

        /// <summary>
        /// Start appends to this list, so any entries it already holds are also ranked.
        /// </summary>
        [SerializeField]
        private List<Utility> _utilities = new List<Utility>();

        /// <summary>
        /// FixedUpdate calls this every physics step. It stays null until the first selection.
        /// </summary>
        private UtilityAction currentUtility;

        // Shared
        private VisionService _vision;
        private Unit _unit;
        private Animator _animator;
        private Scapegoat _scapegoat;

        // Wandering
        [Header("Wandering")]
        public bool isChasing;
        public bool isWandering;
        /// <summary>
        /// After this many seconds of Time.time, Wandering draws a new direction.
        /// </summary>
        private float changeWanderTime = 5f;
        private float lastWander;

        private Rigidbody2D _rb2d;

        /// <summary>
        /// The shared horizontal direction, -1 or 1, written by each movement action.
        /// </summary>
        private int wanderDir;

        // Attack
        [Header("Attack")]
        public MobSkill skill;
        public bool isAttacking;

        // Damage
        [Header("Damage")]
        public bool isTakingDamage;
        private float lastDamage;
        /// <summary>
        /// The number of scaled seconds StopDamage waits before it ends the stagger.
        /// </summary>
        public float timeTakingDamage = 1.5f;

        /// <summary>
        /// A per-instance offset in the range [-20, 20] that is added to moveSpeed in every
        /// velocity formula.
        /// </summary>
        private float speedVariation;
        /// <summary>
        /// The real-time interval between selections.
        /// </summary>
        public float chooseBehaviourTime3 = 0.8f;


        void CalculateUtility()
        {
            // Raw scores are recomputed every frame, but they only matter when the coroutine next
            // ranks them.
            chasingUtility.value = CalculateChasingUtility();
            attackUtility.value = CalculateAttackUtility();
            rushUtility.value = CalculateRushUtility();
            fleeUtility.value = CalculateFleeUtility();
            wanderingUtility.value = CalculateWanderingUtility();
            keepDistanceUtility.value = CalculateKeepDistanceUtility();
        }

        void EvaluateUtility()
        {
            // Example: a curve returning 1.3 ranks as 1, so it ties with any other utility at 1
            // and priority decides.
            chasingUtility.evaluatedValue = Mathf.Clamp(chasingCurve.Evaluate(chasingUtility.value), 0f, 1f);
            attackUtility.evaluatedValue = Mathf.Clamp(attackCurve.Evaluate(attackUtility.value), 0f, 1f);
            rushUtility.evaluatedValue = Mathf.Clamp(rushCurve.Evaluate(rushUtility.value), 0f, 1f);
            fleeUtility.evaluatedValue = Mathf.Clamp(fleeCurve.Evaluate(fleeUtility.value), 0f, 1f);
            wanderingUtility.evaluatedValue = Mathf.Clamp(wanderingCurve.Evaluate(wanderingUtility.value), 0f, 1f);
            keepDistanceUtility.evaluatedValue = Mathf.Clamp(keepDistanceCurve.Evaluate(keepDistanceUtility.value), 0f, 1f);
        }

        float CalculateChasingUtility()
        {
            // Scores 1 when the target is seen and out of range, 0 in range, and -1 in range but
            // unseen.
            var seeTargetVal = (_vision.canSeeTarget) ? 1f : 0f;
            var attackRangeVal = (_vision.isWithinAttackRange) ? -1f : 0f;
            return seeTargetVal + attackRangeVal;
        }
        float CalculateAttackUtility()
        {
            // Scores 1 in range with the skill ready, 0 when exactly one of those holds, and -1
            // when neither does.
            var distanceVal = (_vision.isWithinAttackRange) ? 1f : 0f;
            var skillVal = (skill.canUse) ? 0f : -1f;
            return distanceVal + skillVal;
        }
        float CalculateRushUtility()
        {
            // Scores 1 only when in range with the skill unusable. The clamp lifts the -1 case to
            // 0.
            var distanceVal = (_vision.isWithinAttackRange) ? 1f : 0f;
            var skillVal = (skill.canUse) ? -1f : 0f;
            return Mathf.Clamp(distanceVal + skillVal, 0f, 1f);
        }
        float CalculateKeepDistanceUtility()
        {
            if (_vision.target == null)
            {
                return 0f;
            }
            // This measures to a point at the target's x and the mob's own y, which is the
            // horizontal gap. Example: a target 6 units left and 3 above gives 6, which scores 1.
            var targetDist = Vector2.Distance(transform.position, new Vector2(_vision.target.position.x, transform.position.y));
            var distanceVal = (targetDist <= 8f) ? 1f : 0f;
            return Mathf.Clamp(distanceVal, 0f, 1f);
        }
        float CalculateFleeUtility()
        {
            // One minus currentHp over hp, rising as health falls. hp must be nonzero.
            return 1f - (_unit.currentHp / _unit.hp);
        }
        float CalculateWanderingUtility()
        {
            if (!_vision.canSeeTarget)
            {
                return 1f;
            }
            return 0f;
        }

        private void Start()
        {
            _rb2d = GetComponent<Rigidbody2D>();

            // Clients make the body kinematic and return, so nothing else is set up there.
            if (!isServer)
            {
                _rb2d.isKinematic = true;
            }
            if (!isServer)
            {
                return;
            }

            attackUtility.action = Attack;
            rushUtility.action = Rush;
            fleeUtility.action = Flee;
            wanderingUtility.action = Wandering;
            chasingUtility.action = Chasing;
            keepDistanceUtility.action = KeepDistance;

            // SelectUtility reads index 1, so at least two entries are needed. The order here
            // breaks ties between equal scores. The flee utility is scored and has an action, but
            // ranking only ever sees what is added here.
            _utilities.Add(attackUtility);
            _utilities.Add(rushUtility);
            _utilities.Add(wanderingUtility);
            _utilities.Add(chasingUtility);
            _utilities.Add(keepDistanceUtility);

            _vision = GetComponent<VisionService>();
            _unit = GetComponent<Unit>();
            _scapegoat = GetComponent<Scapegoat>();

            _animator = GetComponent<Animator>();
            speedVariation = UnityEngine.Random.Range(-20f, 20f);

            // A hit switches the action to Damage regardless of ranking.
            _unit.OnMobTakeHit += OnTakeHit;

            if (!isServer)
            {
                return;
            }

            // The first selection comes after one chooseBehaviourTime3 wait.
            StartCoroutine("ChooseBehaviourRoutine");
        }

        private void Update()
        {
            if (!isServer)
            {
                return;
            }

            // The raw values must be written before they are mapped through the curves.
            CalculateUtility();
            EvaluateUtility();
        }


        private void FixedUpdate()
        {
            if (!isServer)
            {
                return;
            }
            if (currentUtility != null)
            {
                currentUtility();
            }
        }

        public IEnumerator ChooseBehaviourRoutine()
        {
            // This realtime wait ignores Time.timeScale.
            yield return new WaitForSecondsRealtime(chooseBehaviourTime3);
            SelectUtility();
            // Each cycle starts a new instance, so the chain continues as long as this behaviour's
            // coroutines run.
            StartCoroutine("ChooseBehaviourRoutine");
        }

        /// <summary>
        /// Skipped while isBusy is set. The top score wins if it is strictly above the runner-up
        /// one. Otherwise priority decides, and ties go to the top entry.
        /// </summary>
        void SelectUtility()
        {
            if (isBusy)
            {
                return;
            }
            // Example: in range, skill ready and target within 8 units, attack and keepDistance
            // may both evaluate to 1. Attack is listed first, so it sorts first, and priority
            // decides between them.
            var list = _utilities.OrderByDescending(u => u.evaluatedValue).ToList();
            var first = list[0];
            var second = list[1];

            if (first.evaluatedValue > second.evaluatedValue)
            {
                currentUtility = first.action;
            }
            else if (first.priority >= second.priority)
            {
                currentUtility = first.action;

            }
            else
            {
                currentUtility = second.action;
            }
        }

        void Wandering()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _animator.SetFloat("Speed", 0f);
                return;
            }
            // This is cleared only after the stun check, so a stunned mob keeps its previous
            // isChasing.
            isChasing = false;
            if (lastWander + changeWanderTime < Time.time)
            {
                isWandering = false;
            }
            if (!isWandering)
            {
                isWandering = true;
                // The int range is 0 to 99, so each direction has an even chance.
                wanderDir = UnityEngine.Random.Range(0, 100) >= 50 ? 1 : -1;
                lastWander = Time.time;
                _scapegoat.TurnOn();

                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
            }
            _animator.SetFloat("Speed", 1f);
            
            // Example: with moveSpeed 100, speedVariation 10 and fixedDeltaTime 0.02, the speed is
            // 110 * 0.75 * 0.02 = 1.65. The vertical velocity is kept.
            _rb2d.velocity = new Vector2(wanderDir * (_unit.moveSpeed + speedVariation) * 0.75f * Time.fixedDeltaTime, _rb2d.velocity.y);
        }

        void Chasing()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _animator.SetFloat("Speed", 0f);
                return;
            }
            isChasing = true;

            if (_vision.target == null)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
                return;
            }

            // The mob stops within 1.5 units horizontally and ignores vertical distance.
            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 1.5f)
            {
                // A target at or left of this x gives -1, which moves the mob toward it.
                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
                _scapegoat.TurnOn();

                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
                _animator.SetFloat("Speed", 1f);

                _rb2d.velocity = new Vector2(wanderDir * (_unit.moveSpeed + speedVariation) * 1.25f * Time.fixedDeltaTime, _rb2d.velocity.y);
            }
            else
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
            }
        }

        void Attack()
        {
            _animator.SetFloat("Speed", 0f);
            isChasing = false;

            // Attack zeroes vertical velocity as well.
            _rb2d.velocity = Vector2.zero;
            if (!skill.isUsing && _vision.target != null)
            {
                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
                _scapegoat.TurnOff();
                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
                // Aims at the target's position at this moment. While Attack stays current, a new
                // shot fires only after skill.isUsing goes false.
                skill.UseProjectile(_vision.target.position);
            }
            // Ranking stays frozen while the skill is in use and resumes on the first step after
            // the use ends.
            isBusy = skill.isUsing;
        }

        void Rush()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _animator.SetFloat("Speed", 0f);
                return;
            }
            // The scapegoat is turned off first and turned on again below only when the mob
            // actually moves.
            _scapegoat.TurnOff();
            Debug.LogWarning("RUSH DA MAMATA!");
            isChasing = true;
            if (_vision.target == null)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
                return;
            }

            // This Rush runs at twice the speed, faster than Chasing's 1.25, until the gap is
            // within 0.5 units.
            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 0.5f)
            {
                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
                _scapegoat.TurnOn();

                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
                _animator.SetFloat("Speed", 1f);

                _rb2d.velocity = new Vector2(wanderDir * (_unit.moveSpeed + speedVariation) * 2f * Time.fixedDeltaTime, _rb2d.velocity.y);
            }
            else
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
            }
        }

        void Flee()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _animator.SetFloat("Speed", 0f);
                return;
            }
            if (_vision.target == null)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
                return;
            }
            // Set on every call. This method does not clear it.
            isBusy = true;
            // The signs are reversed from Chasing, so the mob moves away from the target. At equal
            // x it goes right.
            wanderDir = transform.position.x >= _vision.target.position.x ? 1 : -1;
            _scapegoat.TurnOn();
            FlipTo(new Vector2(transform.position.x + wanderDir, 0));
            _animator.SetFloat("Speed", 1f);

            _rb2d.velocity = new Vector2(wanderDir * (_unit.moveSpeed + speedVariation) * 0.5f * Time.fixedDeltaTime, _rb2d.velocity.y);
        }
        void KeepDistance()
        {
            if (_unit.paralized || _unit.snared)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _animator.SetFloat("Speed", 0f);
                return;
            }
            if (_vision.target == null)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
                return;
            }

            // The mob keeps retreating until the gap reaches 10 units, although the score drops to
            // 0 beyond 8. Between 8 and 10, a mob already running KeepDistance continues backing
            // off until a later selection picks something else.
            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) < 10f)
            {
                // The mob moves away from the target, or right when both share the same x.
                wanderDir = transform.position.x >= _vision.target.position.x ? 1 : -1;
                _scapegoat.TurnOn();
                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
                _animator.SetFloat("Speed", 1f);

                // This retreats at 1.5 times the speed.
                _rb2d.velocity = new Vector2(wanderDir * (_unit.moveSpeed + speedVariation) * 1.5f * Time.fixedDeltaTime, _rb2d.velocity.y);
            }
            else
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
            }
        }
        /// <summary>
        /// A scale x of 1 means facing left and -1 means facing right. FlipTo keeps this field in
        /// step with the transform.
        /// </summary>
        public bool facingLeft = true;

        public void FlipTo(Vector2 pos)
        {
            var localScale = transform.localScale;

            // x is written only when the facing changes, and y and z keep their values. A pos.x
            // equal to the mob's own x counts as right.
            if (transform.position.x > pos.x)
            {
                if (facingLeft == false)
                {
                    localScale.x = 1f;
                    facingLeft = true;
                }
            }
            else
            {
                if (facingLeft)
                {
                    localScale.x = -1f;
                    facingLeft = false;
                }
            }

            transform.localScale = localScale;
        }

        public void OnTakeHit()
        {
            // This bypasses ranking and isBusy, so a hit interrupts any running action.
            currentUtility = Damage;
            skill.Cancel();

        }

        public void Damage()
        {
            // Only the first call starts a stagger. Later hits during it do not restart the timer.
            if (!isTakingDamage)
            {
                isTakingDamage = true;
                StopCoroutine("StopDamage");
                _scapegoat.TurnOff();
                skill.Cancel();
                _rb2d.velocity = Vector2.zero;
                lastDamage = Time.time;
                isBusy = true;
                _animator.SetBool("Damage", true);
                StartCoroutine("StopDamage");
            }
            // This runs on every physics step while Damage is current.
            _animator.SetFloat("Speed", 0f);
        }

        public IEnumerator StopDamage()
        {
            // This scaled wait lengthens in slow motion, unlike the selection interval.
            yield return new WaitForSeconds(timeTakingDamage);
            // isBusy must be cleared before SelectUtility, which returns early while busy.
            // Reselecting here ends Damage without waiting for the next tick.
            isBusy = false;
            isTakingDamage = false;

            SelectUtility();
            _animator.SetBool("Damage", false);
        }
    }
}
