/*
 * Flying chase action that steers the owner toward the shared target on both axes. OnUpdate
 * chooses -1, 0 or 1 for the horizontal and vertical directions each tick. OnFixedUpdate turns
 * those values into velocity and faces the sprite along the horizontal one. The task fails and
 * stops the body when the target is missing or unseen, and succeeds and stops it once the target
 * is within attack range. Otherwise it keeps running.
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
    class FlyChasing : Action
    {
        private int dir = 1;
        private int vDir = 1;
        private float variation = 15f;

        public SharedBool isTargetWithinAttackRange;
        public SharedBool canSeeTarget;
        public SharedTransform target;
        public SharedBool facingLeft;
        public SharedGameObject owner;

        private Rigidbody2D rb2d;
        private Vector2 speed;
        private Unit unit;
        private float choosenVariation;

        public override void OnAwake()
        {
            // The rigidbody comes from the owner, but the Unit comes from the object running this
            // tree.
            rb2d = owner.Value.GetComponent<Rigidbody2D>();
            unit = GetComponent<Unit>();
            // Offset between -15 and 15, drawn once per instance and added to moveSpeed on both
            // axes.
            choosenVariation = UnityEngine.Random.Range(-variation, variation);
        }

        public override void OnStart()
        {
            UnityEngine.Random.Range(0, 101);
        }

        public override TaskStatus OnUpdate()
        {
            if (
                rb2d == null || 
                !canSeeTarget.Value ||
                target.Value == null
            )
            {
                if (rb2d != null)
                {
                    rb2d.velocity = Vector2.zero;
                }
                return TaskStatus.Failure;
            }

            //Movimento X
            if (owner.Value.transform.position.x > target.Value.transform.position.x)
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }

            //Movimento Y
            if (owner.Value.transform.position.y > target.Value.transform.position.y)
            {
                vDir = -1;
            }
            else
            {
                vDir = 1;
            }

            if (isTargetWithinAttackRange.Value)
            {
                rb2d.velocity = Vector2.zero;
                return TaskStatus.Success;
            }

            // Paralysis or snare zeroes both directions, so the following physics steps also keep
            // the body still until the state clears.
            if (unit.paralized || unit.snared)
            {
                dir = 0;
                vDir = 0;
                rb2d.velocity = Vector2.zero;
            }

            // Each axis stops separately within 1 unit. For example, owner at (0,0) and target at
            // (3,0.5) give vDir 0 and dir 1, so the owner moves only sideways.
            if (Vector2.Distance(owner.Value.transform.position, new Vector2(owner.Value.transform.position.x, target.Value.transform.position.y)) <= 1f)
            {
                vDir = 0;
            }

            if (Vector2.Distance(owner.Value.transform.position, new Vector2(target.Value.transform.position.x, owner.Value.transform.position.y)) <= 1f)
            {
                dir = 0;
            }

            return TaskStatus.Running;
        }

        public override void OnFixedUpdate()
        {
            // Both axes use the same speed (moveSpeed + offset) × 1.5 × fixedDeltaTime, so a
            // diagonal move is faster overall than a straight one by a factor of about 1.41.
            rb2d.velocity = new Vector2((unit.moveSpeed + choosenVariation) * 1.5f * dir * Time.fixedDeltaTime, (unit.moveSpeed + choosenVariation) * 1.5f * vDir * Time.fixedDeltaTime);
            // Facing is judged from a point one unit ahead along dir. With dir 0 that point is
            // level with the owner, so the flag ends up false.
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
