/*
 * Short flying dash that drives the owner toward the shared target on both axes for timeInRush
 * seconds after OnStart. It then stops the owner, faces the target and succeeds. OnStart caches
 * the owner's rigidbody, unit and animator only when a target exists, so without one rb2d keeps
 * its earlier value or stays null, and null makes OnUpdate fail. The finish flag is how OnUpdate
 * stops OnFixedUpdate from writing velocity after success.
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
    class FlyRush : Action
    {
        public float timeInRush = 0.3f;

        private Animator _animator;
        public SharedBool facingLeft;
        public SharedGameObject owner;
        private Unit unit;
        public SharedTransform target;

        public Transform mob;
        private Rigidbody2D rb2d;
        private int dir = 0;
        private int vDir = 0;
        private Vector2 speed;
        private Vector2 targetPosition;
        private float entryTime;
        /// <summary>
        /// Set false on each start and true when the rush time runs out; OnFixedUpdate writes
        /// velocity only while it is false.
        /// </summary>
        public bool finish;


        public override void OnStart()
        {
            if (target != null && target.Value != null)
            {
                rb2d = owner.Value.GetComponent<Rigidbody2D>();
                unit = owner.Value.GetComponent<Unit>();
                mob = this.owner.Value.transform;
                targetPosition = target.Value.transform.position;
                _animator = mob.GetComponent<Animator>();
            }
            // The start time is recorded even without a target, so every run restarts the timer.
            entryTime = Time.time;
            finish = false;
        }

        public override TaskStatus OnUpdate()
        {
            if (
                rb2d == null ||
                target.Value == null
            )
            {
                if (rb2d != null)
                {
                    rb2d.velocity = Vector2.zero;
                }
                return TaskStatus.Failure;
            }

            // The rush ends once more than timeInRush seconds have passed. For example, a start at
            // 10.0 with 0.3 succeeds on the first tick after 10.3, even if the target was not
            // reached.
            if (entryTime + timeInRush < Time.time)
            {
                this.FlipTo(target.Value.position);
                _animator.SetFloat("Speed", 0);
                rb2d.velocity = Vector2.zero;
                dir = 0;
                vDir = 0;
                finish = true;
                return TaskStatus.Success;
            }

            //Movimento X
            if (this.owner.Value.transform.position.x > target.Value.transform.position.x)
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }

            //Movimento Y
            if (this.owner.Value.transform.position.y > target.Value.transform.position.y)
            {
                vDir = -1;
            }
            else
            {
                vDir = 1;
            }

            // Paralysis or snare zeroes both directions for this tick, but the rush timer keeps
            // running.
            if(unit.paralized || unit.snared)
            {
                dir = 0;
                vDir = 0;
                rb2d.velocity = Vector2.zero;
            }

            // Each axis stops on its own when the owner is within 1 unit of the target on that
            // axis, so the owner can slide along one axis only.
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
            if (!finish)
            {
                // No random offset is added here. For example, moveSpeed 100 with a 0.02 s fixed
                // step gives 100 × 1.5 × 0.02 = 3 on each moving axis.
                rb2d.velocity = new Vector2(unit.moveSpeed * 1.5f * dir * Time.fixedDeltaTime, unit.moveSpeed * 1.5f * vDir * Time.fixedDeltaTime);
                // Facing follows the horizontal direction of travel during the rush; the final
                // facing toward the target is set in OnUpdate when the rush ends.
                FlipTo(new Vector2(owner.Value.transform.position.x + dir, owner.Value.transform.position.y));
            }
            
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
