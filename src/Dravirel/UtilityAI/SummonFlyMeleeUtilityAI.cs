/*
 * Runs a server-side utility AI for a flying summoned mob that moves on both axes. It uses the
 * same score, curve and select loop as the ground AI, but evaluated weights are clamped to [0,1].
 * Only attack, rush, wander and chase are registered for selection; fleeUtility is scored every
 * frame but is not in the list. Wandering here follows the father object, staying within 2 units
 * of it on each axis. Hits from Unit.OnMobTakeHit swap in a Damage action that holds isBusy for
 * timeTakingDamage seconds and then reselects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dravirel.Network;
using Rewired;
using Mirror;
using UnityEngine;

namespace Dravirel.UtilityAI
{
    using Time = UnityEngine.Time;
	public class SummonFlyMeleeUtilityAI : NetworkBehaviour
	{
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

		[SerializeField] private List<Utility> _utilities = new List<Utility>();

		private Dravirel.AI.VisionService _vision;
		private Unit _unit;
		private Animator _animator;
		
		 [Header("Wandering")] public bool isChasing;
		public bool isWandering;
		private float lastWander;
		private float changeWanderTime = 5f;
		private Rigidbody2D _rb2d;
		private int wanderDir;
		/// <summary>
		/// Vertical counterpart of wanderDir: -1, 0 or 1.
		/// </summary>
		private int wanderDirY;

		[Header("Attack")] 
		public Dravirel.AI.MobSkill skill;
		public bool isAttacking;

		[Header("Damage")]
		public bool isTakingDamage;
		public float timeTakingDamage = 0.75f;
		private float lastDamage;

		[Header("Summon")] 
		public GameObject father;

		public float chooseBehaviourTime3 = 0.8f;

		public bool facingLeft = true;
		private float speedVariation = 0f;


		void CalculateUtility()
		{
			chasingUtility.value = CalculateChasingUtility();
			attackUtility.value = CalculateAttackUtility();
			rushUtility.value = CalculateRushUtility();
			fleeUtility.value = CalculateFleeUtility();
			wanderingUtility.value = CalculateWanderingUtility();
		}

		void EvaluateUtility()
		{
			// Clamping keeps every weight in [0,1] whatever the curves return.
			chasingUtility.evaluatedValue = Mathf.Clamp( chasingCurve.Evaluate(chasingUtility.value), 0f, 1f);
			attackUtility.evaluatedValue = Mathf.Clamp(attackCurve.Evaluate(attackUtility.value), 0f, 1f);
			rushUtility.evaluatedValue = Mathf.Clamp(rushCurve.Evaluate(rushUtility.value), 0f, 1f);
			fleeUtility.evaluatedValue = Mathf.Clamp(fleeCurve.Evaluate(fleeUtility.value), 0f, 1f);
			wanderingUtility.evaluatedValue = Mathf.Clamp(wanderingCurve.Evaluate(wanderingUtility.value), 0f, 1f);
		}

		float CalculateChasingUtility()
		{
			float result = 0f;
			float seeRange = _vision.canSeeTarget ? 1f : 0f;
			float attackRange = _vision.isWithinAttackRange ? -1f : 0f;
			result += seeRange;
			result += attackRange;
			return result;
		}


		float CalculateAttackUtility()
		{

			float result = 0f;
			// Range counts only when a target is also present. The sum is unclamped: in range and
			// ready gives 1, in range on cooldown gives 0, and out of range on cooldown gives -1.
			float isWithinAttackRange = _vision.isWithinAttackRange && _vision.target != null ? 1f : 0f;
			float canUseSkill = skill.canUse ? 0f : -1f;
			result += isWithinAttackRange;
			result += canUseSkill;
			return result;
		}
		float CalculateRushUtility()
		{
			float result = 0f;
			float isWithinAttackRange = _vision.isWithinAttackRange ? 1f : 0f;
			// In range while the skill is on cooldown gives 1; any other combination clamps to 0.
			float canUseSkill = skill.canUse ? -1f : 0f;
			result += isWithinAttackRange;
			result += canUseSkill;
			return Mathf.Clamp( result, 0f, 1f);
		}
		
		float CalculateKeepDistanceUtility()
		{
			
			return _vision.target != null ?  Mathf.Clamp( Vector2.Distance(transform.position, new Vector2(_vision.target.position.x , transform.position.y)) <= 8 ? 1f : 0f  , 0f, 1f) : 0f;

		}

		
		float CalculateFleeUtility()
		{
			float result = 0f;
			// Rises as health falls and is 0 at full health.
			result = 1f - (_unit.currentHp/ _unit.hp);
			return result;
           
		}
        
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

			attackUtility.action += Attack;
			rushUtility.action += Rush;
			fleeUtility.action += Flee;
			wanderingUtility.action += Wandering;
			chasingUtility.action += Chasing;
			// Four entries are added, which is enough for SelectUtility's second-best lookup.
			_utilities.Add(attackUtility);
			_utilities.Add(rushUtility);
			_utilities.Add(wanderingUtility);
			_utilities.Add(chasingUtility);

			_vision = GetComponent<Dravirel.AI.VisionService>();
			_unit = GetComponent<Unit>();
			_animator = GetComponent<Animator>();
			speedVariation = UnityEngine.Random.Range(-20, 20f);
			_unit.OnMobTakeHit += OnTakeHit;
			// Action -> ChooseAction -> Action
			if (!isServer)
			{
				return;
			}

			StartCoroutine("ChooseBehaviourRoutine");
		}

		void Update()
		{
			if (!isServer)
			{
				return;
			}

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
				currentUtility.Invoke();
			}
		}

		#endregion


		/// <summary>
		/// Same selection as the ground AI: the higher weight wins, and on a tie the higher
		/// priority wins with the first kept on equal priority. Nothing changes while busy.
		/// </summary>
		void SelectUtility()
		{
			if (isBusy)
			{
				return;
			}

			List<Utility> _orderedUtilities = _utilities.OrderByDescending(u => u.evaluatedValue).ToList();

			Utility bestUtility = _orderedUtilities[0];
			Utility secondBestUtility = _orderedUtilities[1];

			if (bestUtility.evaluatedValue > secondBestUtility.evaluatedValue)
			{
				currentUtility = bestUtility.action;
				return;
			}

			if (bestUtility.priority >= secondBestUtility.priority)
			{
				currentUtility = bestUtility.action;
				return;
			}

			currentUtility = secondBestUtility.action;
		}

		public IEnumerator ChooseBehaviourRoutine()
		{
			yield return new WaitForSecondsRealtime(chooseBehaviourTime3);
			SelectUtility();
			StartCoroutine("ChooseBehaviourRoutine");
		}
		
		/// <summary>
		/// Keeps within 2 units of father on each axis: a father 3 units to the left gives
		/// wanderDir -1, and one within 2 gives 0. isChasing is set true here as well.
		/// </summary>
		void Wandering()
		{
			if (_unit.paralized || _unit.snared)
			{
				// Both axes are zeroed because this body's vertical speed is driven by the AI too.
				_rb2d.velocity = new Vector2(0, 0f);
				return;
			}

			isChasing = true;
			if (father == null)
			{
				_rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
				return;
			}

			if (Mathf.Abs(father.transform.position.x - transform.position.x) > 2f)
			{
				wanderDir = (transform.position.x >= father.transform.position.x ? -1 : 1);
			}
			else
			{
				wanderDir = 0;
			}
			
			if (Mathf.Abs(father.transform.position.y - transform.position.y) > 2f)
			{
				wanderDirY = (transform.position.y >= father.transform.position.y ? -1 : 1);
			}
			else
			{
				wanderDirY = 0;
			}
			FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
			// Both axes use the same speed factor, so a diagonal move is faster than a straight
			// one.
			_rb2d.velocity = new Vector2((wanderDir * (_unit.moveSpeed + speedVariation) * Time.fixedDeltaTime), (wanderDirY * (_unit.moveSpeed + speedVariation) * Time.fixedDeltaTime));
		}

		void Chasing()
		{
			if (_unit.paralized || _unit.snared)
			{
				_rb2d.velocity = new Vector2(0f, 0f);
				return;
			}


			isChasing = true;
			if (_vision.target == null)
			{
				_rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
				return;
			}

			// The dead zone is 1.5 units horizontally and 0.5 vertically, and movement runs at
			// twice the speed factor.
			if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 1.5f)
			{
				wanderDir = (transform.position.x >= _vision.target.position.x ? -1 : 1);
			}
			else
			{
				wanderDir = 0;
			}
			
			if (Mathf.Abs(_vision.target.transform.position.y - transform.position.y) > 0.5f)
			{
				wanderDirY = (transform.position.y >= _vision.target.position.y ? -1 : 1);
			}
			else
			{
				wanderDirY = 0;
			}
			FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
			_rb2d.velocity = new Vector2((wanderDir * (_unit.moveSpeed + speedVariation) * 2f* Time.fixedDeltaTime), (wanderDirY * (_unit.moveSpeed + speedVariation) * 2f *Time.fixedDeltaTime));
		}

		/// <summary>
		/// Stops the body, faces the target and fires the skill if it is idle; isBusy follows
		/// skill.isUsing.
		/// </summary>
		void Attack()
		{
			isChasing = false;
			_rb2d.velocity = Vector2.zero;
			if (!skill.isUsing && _vision.target != null)
			{
				wanderDir = (transform.position.x >= _vision.target.position.x ? -1 : 1);
				FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
				skill.Use();
			}

			isBusy = skill.isUsing;
		}

		/// <summary>
		/// Closes to within 0.5 units on both axes at 0.4 times the speed factor.
		/// </summary>
		void Rush()
		{
			if (_unit.paralized || _unit.snared)
			{
				_rb2d.velocity = new Vector2(0f, 0f);
				return;
			}


			isChasing = true;
			if (_vision.target == null)
			{
				_rb2d.velocity = new Vector2(0f, _rb2d.velocity.y);
				return;
			}

			if (Mathf.Abs(_vision.target.transform.position.x - transform.position.x) > 0.5f)
			{
				wanderDir = (transform.position.x >= _vision.target.position.x ? -1 : 1);
			}
			else
			{
				wanderDir = 0;
			}
			
			if (Mathf.Abs(_vision.target.transform.position.y - transform.position.y) > 0.5f)
			{
				wanderDirY = (transform.position.y >= _vision.target.position.y ? -1 : 1);
			}
			else
			{
				wanderDirY = 0;
			}
			FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
			_rb2d.velocity = new Vector2((wanderDir * (_unit.moveSpeed + speedVariation) * 0.4f* Time.fixedDeltaTime), (wanderDirY * (_unit.moveSpeed + speedVariation) * 0.4f *Time.fixedDeltaTime));
		}

		void Flee()
		{
		}


		void KeepDistance()
		{
			
			if (_unit.paralized || _unit.snared)
			{
				_rb2d.velocity = new Vector2(0f, 0f);
				return;
			}
			
			FlipTo(new Vector2(transform.position.x + wanderDir, 0f));
			_rb2d.velocity = new Vector2((wanderDir * (_unit.moveSpeed + speedVariation) * 0.9f* Time.fixedDeltaTime), 0);
		}
		
		
		/// <summary>
		/// Flips the x scale sign toward pos, where 1 faces left and -1 faces right. There is no
		/// lockFlip check here.
		/// </summary>
		public void FlipTo(Vector2 pos)
		{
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
		/// Overrides the current action immediately, bypassing isBusy and the selection timer.
		/// </summary>
		public void OnTakeHit()
		{
			currentUtility = new UtilityAction(Damage);
			skill.Cancel();
		}

		/// <summary>
		/// Only the first call while not already stunned starts the stun: it cancels the skill,
		/// stops the body, sets isBusy and starts the StopDamage timer.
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
		/// After timeTakingDamage seconds of scaled time, it clears the flags and reselects at once
		/// instead of waiting for the next decision tick.
		/// </summary>
		public IEnumerator StopDamage()
		{
			yield return new WaitForSeconds(timeTakingDamage);
			isBusy = false;
			isTakingDamage = false;
			SelectUtility();
			_animator.SetBool("Damage", false);
		}
	}
}
