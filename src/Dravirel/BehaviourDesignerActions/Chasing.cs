/*
 * Ground chase action that picks a horizontal direction toward the shared target each tick. The
 * physics step turns that direction into velocity and sprite facing. OnUpdate fails and stops the
 * owner when the target is missing or unseen, and succeeds and stops it once the target is within
 * attack range. Otherwise it keeps running, holding still while unit.paralized or unit.snared is
 * set or when within half a unit of the target's x. The random speed offset is drawn once in
 * OnAwake, so each chaser keeps its own pace.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

using Dravirel;

namespace Dravirel.BehaviourDesignerActions
{
    using Action = BehaviorDesigner.Runtime.Tasks.Action;
    using Time = UnityEngine.Time;
	class Chasing : Action
	{
		private int dir = 1;
		private float variation = 15f;

		public SharedBool isTargetWithinAttackRange;
		public SharedBool canSeeTarget;
		public SharedTransform target;
		public SharedBool facingLeft;
        public SharedGameObject owner;

		private Rigidbody2D rb2d;
		private Vector2 speed;
		private Unit unit;
        private Animator _animator;
		private bool turnOffScapegoat = false;
		private TordeVel.Movement.Scapegoat scapegoat;
		private float choosenVariation;


		public override void OnAwake()
		{
			rb2d = owner.Value.GetComponent<Rigidbody2D>();
			scapegoat = GetComponent<TordeVel.Movement.Scapegoat>();
			unit = GetComponent<Unit>();
			_animator = GetComponent<Animator>();
			// Offset between -15 and 15 added to moveSpeed; it is drawn once per task instance,
			// not per run.
			choosenVariation = UnityEngine.Random.Range(-variation, variation);
		}

		public override void OnStart()
		{
			UnityEngine.Random.Range(0, 101);
		}

		public override TaskStatus OnUpdate()
		{
			if (rb2d == null || !canSeeTarget.Value || target.Value == null)
			{
				_animator.SetFloat("Speed", 0);
				if (rb2d != null)
				{
					rb2d.velocity = Vector2.zero;
				}
				return TaskStatus.Failure;
			}

			if (owner.Value.transform.position.x > target.Value.transform.position.x)
			{
				dir = -1;
			}
			else
			{
				dir = 1;
			}

			if (isTargetWithinAttackRange.Value)
			{
				_animator.SetFloat("Speed", 0);
				rb2d.velocity = Vector2.zero;
				return TaskStatus.Success;
			}

			_animator.SetFloat("Speed", 1);

			if(unit.paralized || unit.snared)
			{
				dir = 0;
				_animator.SetFloat("Speed", 0);
				rb2d.velocity = Vector2.zero;
			}

			// Only x distance counts, because the owner is measured against the target's x at the
			// owner's own height. A target directly above or below therefore stops the chase.
			if(Vector2.Distance(owner.Value.transform.position, new Vector2(target.Value.transform.position.x, owner.Value.transform.position.y)) <= 0.5f)
			{
				dir = 0;
				_animator.SetFloat("Speed", 0);
				rb2d.velocity = Vector2.zero;
			}

			return TaskStatus.Running;
		}

		public override void OnFixedUpdate()
		{
			// Uses the dir left by the last OnUpdate. For example, moveSpeed 100, offset 0 and a
			// 0.02 s fixed step give 100 × 1.5 × 0.02 = 3 units per second. Vertical speed is kept
			// as is.
			rb2d.velocity = new Vector2((unit.moveSpeed + choosenVariation) * 1.5f * dir * Time.fixedDeltaTime, rb2d.velocity.y);
			FlipTo(new Vector2(owner.Value.transform.position.x + dir, owner.Value.transform.position.y));
		}

		public void FlipTo(Vector2 pos)
		{
			Vector3 newScale = owner.Value.transform.localScale;

			if (owner.Value.transform.position.x > pos.x)
			{
				if (!facingLeft.Value)
				{
					newScale.x = 1;
					facingLeft.Value = true;
				}
			}
			else if (facingLeft.Value)
			{
				newScale.x = -1;
				facingLeft.Value = false;
			}

			owner.Value.transform.localScale = newScale;
		}
	}
}
