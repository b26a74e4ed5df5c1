/*
 * Runs a ground melee mob's behaviour on the server by scoring candidate behaviours and running
 * the winner on each physics step. Update fills each Utility's raw value from vision, skill and
 * health state, then maps it through that behaviour's AnimationCurve. A coroutine that restarts
 * itself ranks the evaluated values every chooseBehaviourTime3 real seconds and stores the winning
 * action in currentUtility, which FixedUpdate then calls. Attack, Flee and Damage set isBusy to
 * freeze ranking. A hit event swaps in Damage directly, and StopDamage reselects when the stagger
 * ends. On clients the only effect is a kinematic Rigidbody2D.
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
    public class GroundMeleeUtilityAI : NetworkBehaviour
    {
        /// <summary>
        /// When true, SelectUtility leaves currentUtility unchanged. Attack, Flee, Damage and
        /// StopDamage set or clear it.
        /// </summary>
        public bool isBusy;

        /// <summary>
        /// Each Utility holds a raw value, a curve-mapped evaluatedValue, a priority used on ties,
        /// and the action to run. Start assigns the actions.
        /// </summary>
        public Utility attackUtility = new Utility ();
        public Utility rushUtility = new Utility();
        public Utility fleeUtility = new Utility();
        public Utility wanderingUtility = new Utility();
        public Utility chasingUtility = new Utility();

        /// <summary>
        /// These curves turn each raw score into the evaluatedValue used for ranking. Their output
        /// is not clamped in this class.
        /// </summary>
        public AnimationCurve attackCurve;
        public AnimationCurve rushCurve;
        public AnimationCurve fleeCurve;
        public AnimationCurve wanderingCurve;
        public AnimationCurve chasingCurve;

        /// <summary>
        /// Start appends to this list, so any entries it already holds stay in the ranking.
        /// </summary>
        [SerializeField]
        private List<Utility> _utilities = new List<Utility>();

        /// <summary>
        /// FixedUpdate runs this every physics step. It is null until the first selection, so the
        /// mob does not act before then.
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
        /// After this many seconds of Time.time, Wandering draws a fresh random direction.
        /// </summary>
        private float changeWanderTime = 5f;
        private float lastWander;

        private Rigidbody2D _rb2d;

        /// <summary>
        /// The horizontal direction, -1 or 1, shared by every movement action and passed to FlipTo.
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
        /// The number of scaled seconds StopDamage waits before it ends a stagger.
        /// </summary>
        public float timeTakingDamage = 1.5f;

        /// <summary>
        /// A per-instance offset in the range [-20, 20] that every velocity formula adds to
        /// moveSpeed, so mobs of one type move at slightly different speeds.
        /// </summary>
        private float speedVariation;
        public bool facingLeft = true;

        /// <summary>
        /// The real-time interval between the SelectUtility calls that ChooseBehaviourRoutine
        /// makes.
        /// </summary>
        public float chooseBehaviourTime3 = .8f;

        public float lastChoosedBehaviour;


        void CalculateUtility()
        {
            // Raw scores are refreshed every frame, but ranking happens only on the slower
            // coroutine tick, which uses the latest values at that moment.
            chasingUtility.value = CalculateChasingUtility();
            attackUtility.value = CalculateAttackUtility();
            rushUtility.value = CalculateRushUtility();
            fleeUtility.value = CalculateFleeUtility();
            wanderingUtility.value = CalculateWanderingUtility();
        }

        void EvaluateUtility()
        {
            // The curve must be evaluated after CalculateUtility, because it reads the value
            // written there.
            chasingUtility.evaluatedValue = chasingCurve.Evaluate(chasingUtility.value);
            attackUtility.evaluatedValue = attackCurve.Evaluate(attackUtility.value);
            rushUtility.evaluatedValue = rushCurve.Evaluate(rushUtility.value);
            fleeUtility.evaluatedValue = fleeCurve.Evaluate(fleeUtility.value);
            wanderingUtility.evaluatedValue = wanderingCurve.Evaluate(wanderingUtility.value);
        }

        float CalculateChasingUtility()
        {
            // Scores 1 when the target is seen but out of attack range, 0 once it is in range, and
            // -1 when it is in range but not seen.
            var seeTargetVal = (_vision.canSeeTarget) ? 1f : 0f;
            var attackRangeVal = (_vision.isWithinAttackRange) ? -1f : 0f;
            return seeTargetVal + attackRangeVal;
        }
        float CalculateAttackUtility()
        {
            // Scores 1 when in range with the skill ready. It scores 0 when in range on cooldown,
            // or out of range with the skill ready. It scores -1 out of range on cooldown.
            var distanceVal = (_vision.isWithinAttackRange) ? 1f : 0f;
            var skillVal = (skill.canUse) ? 0f : -1f;
            return distanceVal + skillVal;
        }
        float CalculateRushUtility()
        {
            // Only being in range while the skill cannot be used gives 1. Every other case sums to
            // 0 or -1, and the clamp lifts -1 to 0.
            var distanceVal = (_vision.isWithinAttackRange) ? 1f : 0f;
            var skillVal = (skill.canUse) ? -1f : 0f;
            return Mathf.Clamp(distanceVal + skillVal, 0f, 1f);
        }
        float CalculateFleeUtility()
        {
            // One minus the ratio of currentHp to hp, so the score rises as health falls. hp must
            // be nonzero.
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

            // On clients the body is made kinematic and the method returns, so no actions, list
            // entries, components, event handler or coroutine are set up there.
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

            // SelectUtility reads the entry at index 1, so this list needs at least two entries.
            // The order also breaks ties, because OrderByDescending is stable and equal scores
            // keep this order.
            _utilities.Add(attackUtility);
            _utilities.Add(rushUtility);
            _utilities.Add(fleeUtility);
            _utilities.Add(wanderingUtility);
            _utilities.Add(chasingUtility);


            _vision = GetComponent<VisionService>();
            _unit = GetComponent<Unit>();
            _scapegoat = GetComponent<Scapegoat>();

            _animator = GetComponent<Animator>();
            speedVariation = UnityEngine.Random.Range(-20f, 20f);

            // A hit replaces the current action at once, whatever ranking would choose.
            _unit.OnMobTakeHit += OnTakeHit;
            
            if (!isServer)
            {
                return;
            }

            // The first selection happens only after one chooseBehaviourTime3 wait.
            StartCoroutine("ChooseBehaviourRoutine");
        }

        private void Update()
        {
            if (!isServer)
            {
                return;
            }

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
            // This is a realtime wait, so the interval ignores Time.timeScale. With 0.8 the mob
            // reselects about every 0.8 s even in slow motion.
            yield return new WaitForSecondsRealtime(chooseBehaviourTime3);
            SelectUtility();
            // Each cycle starts a new instance instead of looping, so the chain keeps going as
            // long as this behaviour's coroutines run.
            StartCoroutine("ChooseBehaviourRoutine");
        }

        /// <summary>
        /// Does nothing while isBusy is set, which keeps an attack, a flee or a stun running. The
        /// top score wins outright over the runner-up when it is strictly higher. On a
        /// tie, priority decides, and an equal priority keeps the top entry.
        /// </summary>
        void SelectUtility()
        {
            if (isBusy)
            {
                return;
            }
            // Example: attack scores 1, chasing scores 1 and the rest score 0. The stable sort
            // puts attack first and chasing second, and with equal scores the priority test below
            // decides.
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
        void MockAction()
        {
            Debug.Log("BETAAAAAAAAAA1");
        }

        void Wandering()
        {

            // This is cleared before the stun check, so a stunned wandering mob still reports that
            // it is not chasing.
            isChasing = false;

            if (_unit.paralized || _unit.snared)
            {
                // Only horizontal motion stops. The vertical velocity is kept, so gravity still
                // applies.
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _animator.SetFloat("Speed", 0f);
                return;
            }
            // Once changeWanderTime has passed, the current walk ends and a new direction is drawn
            // below.
            if (lastWander + changeWanderTime < Time.time)
            {
                isWandering = false;
            }
            if (!isWandering)
            {
                isWandering = true;
                // Range on ints excludes 100, so 50 to 99 go right and 0 to 49 go left, an even
                // split.
                wanderDir = UnityEngine.Random.Range(0, 100) >= 50 ? 1 : -1;
                lastWander = Time.time;
                _scapegoat.TurnOn();

                // A point one unit ahead in wanderDir makes FlipTo face the walking direction.
                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
            }
            _animator.SetFloat("Speed", 1f);

            // Example: with moveSpeed 100, speedVariation 10 and fixedDeltaTime 0.02, the speed is
            // 1 * 110 * 0.75 * 0.02 = 1.65.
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

            // The mob stops within 1.5 units horizontally, and vertical distance is ignored.
            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 1.5f)
            {
                // A target to the left, or at the same x, gives -1, so the mob moves toward it.
                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
                _scapegoat.TurnOn();

                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
                _animator.SetFloat("Speed", 1f);

                // This uses 1.25 times the speed, faster than wandering at 0.75.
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

            // Unlike the other actions, Attack zeroes vertical velocity too.
            _rb2d.velocity = Vector2.zero;
            // While Attack stays current, the skill is used again each time the previous use has
            // ended.
            if (!skill.isUsing && _vision.target != null)
            {
                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
                _scapegoat.TurnOff();
                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
                skill.Use();
            }
            // Mirroring skill.isUsing keeps ranking frozen for the whole skill use and releases it
            // on the first step after the use ends.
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
            isChasing = true;

            if (_vision.target == null)
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
                return;
            }

            // Rush closes to within 0.5 units, nearer than Chasing's 1.5, at 0.3 times the speed.
            if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 0.5f)
            {
                wanderDir = transform.position.x >= _vision.target.position.x ? -1 : 1;
                _scapegoat.TurnOn();

                FlipTo(new Vector2(transform.position.x + wanderDir, 0));
                _animator.SetFloat("Speed", 1f);

                _rb2d.velocity = new Vector2(wanderDir * (_unit.moveSpeed + speedVariation) * 0.3f * Time.fixedDeltaTime, _rb2d.velocity.y);
            }
            else
            {
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
            }
        }

        /// <summary>
        /// Runs away from the target's side. isBusy stays set while the target is seen, and is
        /// cleared once it is lost.
        /// </summary>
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
                isBusy = false;
                _rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
                _scapegoat.TurnOff();
                _animator.SetFloat("Speed", 0f);
                return;
            }
            isBusy = _vision.canSeeTarget;
            // The signs are reversed from Chasing, so the mob moves away from the target. At equal
            // x it runs right.
            wanderDir = transform.position.x >= _vision.target.position.x ? 1 : -1;
            _scapegoat.TurnOn();
            FlipTo(new Vector2(transform.position.x + wanderDir, 0));
            _animator.SetFloat("Speed", 1f);

            _rb2d.velocity = new Vector2(wanderDir * (_unit.moveSpeed + speedVariation) * 0.5f * Time.fixedDeltaTime, _rb2d.velocity.y);
        }

        public void FlipTo(Vector2 pos)
        {
            var localScale = transform.localScale;

            // Facing left uses a scale x of 1 and facing right uses -1. x is set only when the
            // facing changes, and y and z are kept. A pos.x equal to the mob's own x counts as
            // right.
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
            // This runs outside the ranking and ignores isBusy, so a hit interrupts any action,
            // including an attack in progress.
            currentUtility = Damage;
            skill.Cancel();

        }

        public void Damage()
        {
            // Only the first call after a stagger begins sets it up. A hit during a stagger makes
            // Damage current again but does not restart the timer.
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
            // This is a scaled wait, unlike the selection interval, so slow motion lengthens the
            // stagger.
            yield return new WaitForSeconds(timeTakingDamage);
            // isBusy must be cleared before SelectUtility, which returns early while busy.
            // Reselecting here replaces Damage at once instead of waiting for the next routine
            // tick.
            isBusy = false;
            isTakingDamage = false;

            SelectUtility();
            _animator.SetBool("Damage", false);
        }
    }
}
