using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Dravirel.BehaviourDesignerActions
{
    using Time = UnityEngine.Time;
    // Continous action
    class FollowTarget : Action
    {
        [Tooltip("Distance to stop from the following object")]
        public SharedFloat distanceToStop;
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

        // Called when this Task is enabled and is about to run for the first time.
        public override void OnStart()
        {
            if (target != null)
            {
                rb2d = owner.Value.GetComponent<Rigidbody2D>();
                unit = owner.Value.GetComponent<Unit>();

                mob = owner.Value.transform;
            }
        }
        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            // Fails whenever OnStart skipped the cache lookup or the target has gone, so the tree
            // can pick another branch instead of running with nothing to move.
            if(rb2d == null || unit == null || target.Value == null)
            {
                return TaskStatus.Failure;
            }

            // On mob x distance, remain idle
            if (Vector2.Distance(new Vector2(mob.position.x, mob.transform.position.y), new Vector2(target.Value.position.x, mob.transform.position.y)) < distanceToStop.Value)
            {
                // Horizontal speed is zeroed here, since the task ends before another physics
                // step runs, so the mob halts in place.
                direction = 0;
                rb2d.velocity = new Vector2(0f, rb2d.velocity.y);
                return TaskStatus.Success;
            }
            // Continuing, follow the object
            else
            {
                // Target-Left
                if(owner.Value.transform.position.x > target.Value.position.x)
                {
                    direction = -1;
                }
                // Target-Right
                else
                {
                    direction = 1;
                }

                return TaskStatus.Running;
            }
        }
        // Called every physics step
        public override void OnFixedUpdate()
        {
            if (rb2d == null || unit == null || target.Value == null)
            {
                return;
            }

            // Speed is scaled by the fixed step, so moveSpeed is in units per second per step;
            // with moveSpeed 450, a 1.5 factor and a 0.02 step this gives 13.5 units per second.
            speed.x = unit.moveSpeed * 1.5f * direction * Time.fixedDeltaTime;
            // Vertical velocity is kept so gravity and jumps still act while the mob walks.
            speed.y = rb2d.velocity.y;

            rb2d.velocity = speed;
        }
    }
}
