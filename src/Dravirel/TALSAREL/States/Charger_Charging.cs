/*
 * Handles the Charging state. On entry it faces the target, stops horizontal movement and sets the
 * Agro bool. There is no ExitState override, so Agro stays set until Charger_Chasing's exit clears
 * it.
 */
using UnityEngine;

namespace Dravirel.TALSAREL.States
{
    public class Charger_Charging : PXState
    {
        public override TALSARELState Type => TALSARELState.Charging;
        
        private bool hasPermission => _brain.CurrentState == Type;
        
        public override void Initialize(AIBrain brain)
        {
            base.Initialize(brain);
        }

        public override void EnterState()
        {
            base.EnterState();
            CheckDirection();
            _brain._rb2d.velocity = new Vector2(0, _brain._rb2d.velocity.y);
            _brain._animator.SetBool("Agro", true);
        }
        
        public void CheckDirection()
        {
            // The comparison uses this state's transform. A target at exactly the same x makes the
            // boss face left.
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
