using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Dravirel.BehaviourDesignerActions
{
    /// <summary>
    /// Condition-style task that succeeds while the target is within maxIdealDistance along x only.
    /// </summary>
    class IsTargetNear : Action
    {
        [Tooltip("Max Distance from Target")]
        public SharedFloat maxIdealDistance;
        [Tooltip("The GameObject this Task is invoked to")]
        public SharedGameObject owner;
        [Tooltip("Target to check")]
        public SharedTransform target;
        public Transform mob;

        public override void OnAwake()
        {
            // mob is cached once on awake, so the owner must be assigned before the tree starts.
            mob = owner.Value.transform;
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            if(target.Value == null)
            {
                return TaskStatus.Failure;
            }

            // The y values are both the mob's, so height difference is ignored; the boundary
            // distance counts as near.
            if (Vector2.Distance(new Vector2(mob.position.x, mob.transform.position.y), new Vector2(target.Value.position.x, mob.transform.position.y)) <= maxIdealDistance.Value)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
