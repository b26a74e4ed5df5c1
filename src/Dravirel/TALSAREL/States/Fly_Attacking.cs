/*
 * Handles the Attacking state for flying enemies. It leaves velocity untouched and uses the fixed
 * Attack bool. While Attacking is current, it keeps turning toward the target on every physics
 * step.
 */
using UnityEngine;

namespace Dravirel.TALSAREL.States
{
    public class Fly_Attacking : PXState
    {
        private bool hasPermission => _brain.CurrentState == Type;
        public override TALSARELState Type => TALSARELState.Attacking;

        public override void FixedProcessState()
        {
            base.FixedProcessState();
            // Skips the turn unless Attacking is the brain's current state.
            if (!hasPermission) return;
            CheckDirection();
        }

        public void CheckDirection()
        {
            // A target at exactly the same x makes the enemy face left.
            if (_brain.targetTransform.position.x > transform.position.x)
            {
                _brain.Face(FacingDirections.Right);
            }
            else
            {
                _brain.Face(FacingDirections.Left);
            }
        }

        public override void EnterState()
        {
            CheckDirection();
            _brain._animator.SetBool("Attack", true);
        }

        public override void ExitState()
        {
            _brain._animator.SetBool("Attack", false);
        }
    }
}
