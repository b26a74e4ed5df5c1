using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Dravirel.BehaviourDesignerActions
{
    /// <summary>
    /// Inverse of a sight check: Success means the target is out of reach or absent.
    /// </summary>
    class IsTargetNotReachble : Action
    {
        [Tooltip("Sight Radius")]
        public SharedFloat sightRadius;
        [Tooltip("The GameObject this Task is invoked to")]
        public SharedGameObject owner;
        [Tooltip("Target to check")]
        public SharedTransform target;
        private Transform mob;

        public override void OnAwake()
        {
            mob = owner.Value.transform;
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            if(target.Value == null)
            {
                // A missing target counts as unreachable, so branches guarded by this task still
                // run when nothing is targeted.
                return TaskStatus.Success;
            }

            // Horizontal gap only; a target exactly at sightRadius is still reachable.
            if (Vector2.Distance(new Vector2(mob.position.x, mob.transform.position.y), new Vector2(target.Value.position.x, mob.transform.position.y)) <= sightRadius.Value)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
