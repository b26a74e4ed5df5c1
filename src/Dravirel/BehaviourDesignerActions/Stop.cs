using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using TordeVel.Movement;

namespace Dravirel.BehaviourDesignerActions
{
    using Time = UnityEngine.Time;
    /// <summary>
    /// Zeroes horizontal speed while keeping vertical, so a falling mob keeps falling.
    /// </summary>
    class Stop : Action
    {
        [Tooltip("The GameObject this Task is invoked to")]
        public SharedGameObject owner;
        private bool turnOffScapegoat;

        // Cache
        Rigidbody2D rb2d;
        Scapegoat scapegoat;
        
        // Sides
        private Vector2 speed;

        public override void OnAwake()
        {
            rb2d = owner.Value.GetComponent<Rigidbody2D>();
            // Looked up on the task's own GameObject, not the owner's, unlike rb2d.
            scapegoat = GetComponent<Scapegoat>();
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            if(rb2d == null)
            {
                return TaskStatus.Failure;
            }
            else
            {
                speed.x = 0;
                speed.y = rb2d.velocity.y;
                rb2d.velocity = speed;
                // turnOffScapegoat is never set in this class, so this branch runs only if the
                // field is set from elsewhere.
                if (turnOffScapegoat && scapegoat != null)
                {
                    // checkTime is stamped before TurnOff, the same order the scapegoat toggle
                    // tasks use.
                    scapegoat.checkTime = Time.time;
                    scapegoat.TurnOff();
                }

                return TaskStatus.Success;
            }
        }

    }
}
