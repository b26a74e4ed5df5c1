using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TordeVel.Movement;

namespace Dravirel.BehaviourDesignerActions
{
    // Action para apagar scapegoat
    class TurnOffScapegoat : Action
    {
        [UnityEngine.Tooltip("The GameObject this Task is invoked to")]
        public SharedGameObject owner;

        Scapegoat scapegoat;

        public override void OnAwake()
        {
            // Unlike Stop and Wandering, the component is taken from the owner; a missing one
            // still returns Success.
            scapegoat = owner.Value.GetComponent<Scapegoat>();
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            // Always succeeds so a sequence keeps going whether or not the mob has a Scapegoat.
            if(scapegoat != null)
            {
                scapegoat.checkTime = UnityEngine.Time.time;
                scapegoat.TurnOff();
            }

            return TaskStatus.Success;
        }
    }
}
