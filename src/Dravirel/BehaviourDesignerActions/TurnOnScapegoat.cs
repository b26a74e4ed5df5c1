using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TordeVel.Movement;

namespace Dravirel.BehaviourDesignerActions
{
    /// <summary>
    /// Counterpart of TurnOffScapegoat: stamps checkTime, then turns the owner's Scapegoat on.
    /// </summary>
    class TurnOnScapegoat : Action
    {
        [UnityEngine.Tooltip("The GameObject this Task is invoked to")]
        public SharedGameObject owner;

        Scapegoat scapegoat;

        public override void OnAwake()
        {
            scapegoat = owner.Value.GetComponent<Scapegoat>();
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            // Success is returned even without a Scapegoat, so a sequence is never blocked here.
            if(scapegoat != null)
            {
                scapegoat.checkTime = UnityEngine.Time.time;
                scapegoat.TurnOn();
            }

            return TaskStatus.Success;
        }
    }
}
