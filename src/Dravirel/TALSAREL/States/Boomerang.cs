/*
 * Handles the Boomeranging state. On entry it faces the target as seen from flipPoint, stops
 * horizontal movement, zeroes Speed and raises the attack bool. On exit it clears the attack bool.
 */
using UnityEngine;

namespace Dravirel.TALSAREL.States
{
    public class Boomerang : PXState
    {
        public string attackAnimationParamName = "Attack";
        public Transform flipPoint;
        
        private bool hasPermission => _brain.CurrentState == Type;
        public override TALSARELState Type => TALSARELState.Boomeranging;

        public override void Initialize(AIBrain brain)
        {
            base.Initialize(brain);
        }

        public void CheckDirection()
        {
            // Without a flipPoint, the direction is measured from this state's own transform.
            if (flipPoint == null)
            {
                flipPoint = transform;
            }
            // A target at exactly the same x makes the boss face left.
            if (_brain.targetTransform.position.x > flipPoint.position.x)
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
            _brain._rb2d.velocity = new Vector2(0, _brain._rb2d.velocity.y);
            _brain._animator.SetFloat("Speed", 0f);
            _brain._animator.SetBool(attackAnimationParamName, true);
        }

        public override void ExitState()
        {
            _brain._animator.SetBool(attackAnimationParamName, false);
        }
    }
}
