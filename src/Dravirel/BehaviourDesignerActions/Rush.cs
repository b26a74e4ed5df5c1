/*
 * Charges the owner horizontally toward where the target stood when the task started. It stops
 * within 1 unit of that point and holds until timeInRush seconds have passed since the start.
 * OnUpdate checks arrival, timing and being pushed away, and sets the direction. OnFixedUpdate
 * moves and turns the sprite only while finish is false. After arrival, the task succeeds once the
 * wait is over, or fails if the owner drifts more than 2 units away.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Dravirel.BehaviourDesignerActions
{
    using Time = UnityEngine.Time;
    class Rush : Action
    {
        Animator _animator;
        [Tooltip("Time in Rush")]
        public float timeInRush = 0.3f;
        private float entryTime;
        
        [Tooltip("If mob is looking left")]
        public SharedBool facingLeft;
        [Tooltip("The GameObject this Task is invoked to")]
        public SharedGameObject owner;
        private Unit unit;

        [Tooltip("Target to follow")]
        public SharedTransform target;
        [Tooltip("Mob position")]
        public Transform mob;

        // Cache
        Rigidbody2D rb2d;

        // Sides
        private int direction;
        private Vector2 speed;

        private Vector2 targetPosition;
        public bool finish;

        // Called when this Task is enabled and is about to run for the first time.
        public override void OnStart()
        {
            // The target position is read only here; the charge aims at that point even if the
            // target moves.
            if (target != null && target.Value != null)
            {
                rb2d = owner.Value.GetComponent<Rigidbody2D>();
                unit = owner.Value.GetComponent<Unit>();

                mob = owner.Value.transform;
                targetPosition = target.Value.transform.position;
                _animator = mob.GetComponent<Animator>();
            }
            entryTime = Time.time;
            finish = false;
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            // Missing components or target fail the task, and both velocity axes are zeroed.
            if(rb2d == null || unit == null || target.Value == null)
            {
                if (_animator != null) _animator.SetFloat("Speed", 0);
                if (rb2d != null) rb2d.velocity = Vector2.zero;
                return TaskStatus.Failure;
            }

            // Horizontal gap only, since both points use the mob's y.
            if (Vector2.Distance(new Vector2(mob.position.x, mob.transform.position.y), new Vector2(targetPosition.x, mob.transform.position.y)) < 1f)
            {
                _animator.SetFloat("Speed", 0);
                rb2d.velocity = Vector2.zero;
                direction = 0;
                finish = true;

                // With timeInRush 0.3, arriving at 0.1 s stops the mob and returns Running until
                // 0.3 s has passed, while arriving at 0.5 s succeeds at once.
                if(entryTime + timeInRush < Time.time)
                {
                    return TaskStatus.Success;
                }
            }

            // After arrival, being pushed more than 2 units from the point fails the task instead
            // of waiting out the timer.
            if (finish && Vector2.Distance(new Vector2(mob.position.x, mob.transform.position.y), new Vector2(targetPosition.x, mob.transform.position.y)) > 2f)
            {
                _animator.SetFloat("Speed", 0);
                rb2d.velocity = Vector2.zero;
                direction = 0;
                finish = true;
                return TaskStatus.Failure;
            }

            if (finish && entryTime + timeInRush < Time.time)
            {
                _animator.SetFloat("Speed", 0);
                rb2d.velocity = Vector2.zero;
                direction = 0;
                finish = true;
                return TaskStatus.Success;
            }

            // Target-Left
            if (owner.Value.transform.position.x > targetPosition.x) 
            {
                // Direction points toward the recorded point, the opposite of KeepDistance.
                direction = -1;
            }
            // Target-Right
            else
            {
                direction = 1;
            }
            if (!finish)
            {
                _animator.SetFloat("Speed", 1);
            }
            return TaskStatus.Running;

        }
        // Called every physics step
        public override void OnFixedUpdate()
        {
            if (!finish)
            {
                // With moveSpeed 100 and fixedDeltaTime 0.02 the speed is 100 * 1.5 * 0.02 = 3
                // units per second, and vertical velocity is kept.
                rb2d.velocity = new Vector2(unit.moveSpeed * 1.5f * direction * Time.fixedDeltaTime, rb2d.velocity.y);
                FlipTo(new Vector2(owner.Value.transform.position.x + direction, owner.Value.transform.position.y));
            }
        }

        public void FlipTo(Vector2 pos)
        {
            var scale = owner.Value.transform.localScale;

            // scale.x = 1 pairs with facingLeft true and -1 with false, and it is written only
            // when the shared flag disagrees with the movement direction.
            if (owner.Value.transform.position.x > pos.x)
            {
                // If not is looking left
                if (!facingLeft.Value)
                {
                    scale.x = 1;
                    facingLeft.Value = true;
                }
            }
            else
            {
                if (facingLeft.Value)
                {
                    scale.x = -1;
                    facingLeft.Value = false;
                }
            }

            owner.Value.transform.localScale = scale;
        }
    }
}
