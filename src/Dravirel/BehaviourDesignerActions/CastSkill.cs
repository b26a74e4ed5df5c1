/*
 * Behaviour tree action that casts a mob skill at the shared target and holds the owner still
 * horizontally until the skill stops running. OnStart decides once whether the cast may happen. If
 * it may, OnStart turns the owner toward the target and triggers either a projectile or a plain
 * use. OnUpdate then returns Failure for a refused cast, Running while the skill is busy and
 * Success once it ends.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

using Dravirel;

namespace Dravirel.BehaviourDesignerActions
{
    using Action = BehaviorDesigner.Runtime.Tasks.Action;
	class CastSkill : Action
	{
		private int dir = 1;
		public float timeWandering = 5;

		public SharedTransform target;
		public SharedBool facingLeft;
        public SharedGameObject owner;
        public SharedObject mobSkill;
		public AI.MobSkill skill;

		private Rigidbody2D rb2d;
		private Vector2 speed;
		private Unit unit;
        private Animator _animator;
		private bool turnOffScapegoat = false;
		private TordeVel.Movement.Scapegoat scapegoat;
		private float entryTime;
		private bool instaFailure = false;


		public override void OnAwake()
		{
			// The rigidbody is taken from the owner, while the scapegoat, unit and animator come
			// from the object running this tree.
			rb2d = owner.Value.GetComponent<Rigidbody2D>();
			scapegoat = GetComponent<TordeVel.Movement.Scapegoat>();
			unit = GetComponent<Unit>();
			_animator = GetComponent<Animator>();
			// The shared object is cast directly, so mobSkill must hold an AI.MobSkill or OnAwake
			// throws.
			skill = (AI.MobSkill)mobSkill.Value;
		}

		public override void OnStart()
		{
			// Decided once per run: a skill that cannot be used, a skill already in use, or a
			// missing target makes every OnUpdate of this run return Failure.
			instaFailure = !skill.canUse || skill.isUsing || target.Value == null;

			if (!instaFailure)
			{
				this.FlipTo(target.Value.position);
				if (skill.isProjectile)
				{
					skill.UseProjectile(target.Value.position);
				}
				else
				{
					skill.Use();
				}
			}
		}

		public override TaskStatus OnUpdate()
		{
			if (rb2d == null || instaFailure)
			{
				return TaskStatus.Failure;
			}

			if (!skill.isUsing)
			{
				return TaskStatus.Success;
			}

			// Only horizontal speed is zeroed, so gravity and falling still act during the cast.
			rb2d.velocity = new Vector2(0, rb2d.velocity.y);
			return TaskStatus.Running;
		}

		public override void OnFixedUpdate()
		{
			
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
