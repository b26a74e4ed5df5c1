/*
 * Handles the Chasing state. The direction is chosen once on entry, and each physics step then
 * drives the boss that way while Chasing is current. On exit it stops horizontal movement and
 * clears Speed and Agro.
 */
using UnityEngine;

namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Charger_Chasing : PXState
    {
        public override TALSARELState Type => TALSARELState.Chasing;
        
        private bool hasPermission => _brain.CurrentState == Type;
        
        public override void Initialize(AIBrain brain)
        {
            base.Initialize(brain);
        }

        public override void EnterState()
        {
            base.EnterState();
            CheckDirection();
            _brain._animator.SetFloat("Speed", 1f);
        }

        public override void ExitState()
        {
            base.EnterState();
            _brain._rb2d.velocity = new Vector2(0, _brain._rb2d.velocity.y);
            _brain._animator.SetFloat("Speed", 0f);
            _brain._animator.SetBool("Agro", false);
        }

        public override void FixedProcessState()
        {
            // Acts only while the brain's current state is Chasing.
            if (!hasPermission) return;
            
            if (_brain.IsFacingRight)
            {
                // Horizontal speed is MoveSpeed times fixedDeltaTime, and vertical velocity is
                // kept. For example, MoveSpeed 300 with a fixedDeltaTime of 0.02 gives 6 units per
                // second. Facing is not re-checked here, so the boss keeps running the same way
                // while chasing.
                _brain._rb2d.velocity = new Vector2(_brain.MoveSpeed * Time.fixedDeltaTime, _brain._rb2d.velocity.y);
            }
            else
            {
                _brain._rb2d.velocity = new Vector2(-_brain.MoveSpeed * Time.fixedDeltaTime, _brain._rb2d.velocity.y);
            }
        }
        
        public void CheckDirection()
        {
            if (_brain.targetTransform.position.x > transform.position.x)
            {
                _brain.Face(FacingDirections.Right);
            }
            else
            {
                _brain.Face(FacingDirections.Left);
            }
        }
    }
}
