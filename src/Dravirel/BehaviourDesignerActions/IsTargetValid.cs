using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Dravirel.BehaviourDesignerActions
{
    /// <summary>
    /// Succeeds only while the shared target holds a Transform.
    /// </summary>
    class IsTargetValid : Action
    {
        [UnityEngine.Tooltip("Target to check")]
        public SharedTransform target;

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            if(target.Value == null)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
