using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Dravirel.BehaviourDesignerActions
{
    /// <summary>
    /// Fires the unit's aggro event once for each evaluation, then succeeds.
    /// </summary>
    class SendUnitAggroEvent : Action
    {
        [UnityEngine.Tooltip("The GameObject this Task is invoked to")]
        public SharedGameObject owner;

        Unit _unit;

        public override void OnAwake()
        {
            // The Unit is looked up once; a missing one makes every update fail.
            _unit = owner.Value.GetComponent<Unit>();
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            if(_unit == null)
            {
                return TaskStatus.Failure;
            }

            _unit.CallMobAggroEvent();
            return TaskStatus.Success;
        }
    }
}
