/*
 * Moves the owner horizontally away from where the target stood when the task started. It stops
 * once timeInKd seconds have passed and the horizontal gap is at least distanceToKeep. OnStart
 * caches components, records that position, and ends at once if there is no target or the gap is
 * already wide enough. OnUpdate picks the direction and decides when to finish. OnFixedUpdate
 * applies velocity and turns the sprite while finish is false.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Dravirel.BehaviourDesignerActions
{
    using Time = UnityEngine.Time;
    class KeepDistance : Action
    {
        Animator _animator;
        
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

        /// <summary>
        /// Read once in OnStart, so later target movement does not change where the mob retreats
        /// from.
        /// </summary>
        private Vector2 targetPosition;
        [Tooltip("Distance to keep from the following object")]
        public SharedFloat distanceToKeep;

        public bool finish;

        [Tooltip("Time in KD")]
        public float timeInKd = 1f;
        private float entryTime;

        // Called when this Task is enabled and is about to run for the first time.
        public override void OnStart()
        {
            entryTime = Time.time;

            rb2d = owner.Value.GetComponent<Rigidbody2D>();
            unit = owner.Value.GetComponent<Unit>();
            mob = owner.Value.transform;
            _animator = mob.GetComponent<Animator>();

            if (target.Value == null)
            {
                finish = true;
                return;
            }

            targetPosition = target.Value.transform.position;

            // Both points take the mob's y, so this is only the horizontal gap |mob.x - target.x|.
            if (Vector2.Distance(new Vector2(mob.position.x, mob.transform.position.y), new Vector2(targetPosition.x, mob.transform.position.y)) >= distanceToKeep.Value)
            {
                _animator.SetFloat("Speed", 0);
                rb2d.velocity = new Vector2(0, rb2d.velocity.y);
                direction = 0;
                finish = true;
                return;
            }
            
            finish = false;
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            // A missing target or an already-finished retreat counts as Success, not Failure.
            if (rb2d == null || unit == null || target.Value == null || finish)
            {
                _animator.SetFloat("Speed", 0);
                rb2d.velocity = new Vector2(0, rb2d.velocity.y);
                return TaskStatus.Success;
            }

            // Both conditions are needed: with timeInKd 1 and distanceToKeep 4, a gap of 5 at 0.6
            // s keeps moving, a gap of 3 at 1.2 s keeps moving, and a gap of 4 at 1.5 s succeeds.
            if(entryTime + timeInKd <= Time.time && Vector2.Distance(new Vector2(mob.position.x, mob.transform.position.y), new Vector2(targetPosition.x, mob.transform.position.y)) >= distanceToKeep.Value)
            {
                _animator.SetFloat("Speed", 0);
                rb2d.velocity = new Vector2(0, rb2d.velocity.y);
                direction = 0;
                finish = true;
                return TaskStatus.Success;
            }
            
                // Target-Left
                if(owner.Value.transform.position.x > targetPosition.x)
                {
                    // Direction points away from the target: +1 when the mob is to its right, else
                    // -1, including equal x.
                    direction = 1;
                }
                // Target-Right
                else
                {
                    direction = -1;
                }

            _animator.SetFloat("Speed", 1);

            return TaskStatus.Running;
        }
        // Called every physics step
        public override void OnFixedUpdate()
        {
            if (!finish)
            {
                // With moveSpeed 100 and fixedDeltaTime 0.02 the speed is 100 * 2.5 * 0.02 = 5
                // units per second, and vertical velocity is kept.
                rb2d.velocity = new Vector2(unit.moveSpeed * 2.5f * direction * Time.fixedDeltaTime, rb2d.velocity.y);
                FlipTo(new Vector2(owner.Value.transform.position.x + direction, owner.Value.transform.position.y));
            }
        }
        public void FlipTo(Vector2 pos)
        {
            var scale = owner.Value.transform.localScale;

            // Here scale.x = 1 goes with facingLeft true and -1 with false. The scale is only
            // written when the shared flag disagrees with the travel direction.
            if(owner.Value.transform.position.x > pos.x)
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
