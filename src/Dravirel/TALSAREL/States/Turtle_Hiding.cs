/*
 * Puts an enemy into a defensive pose while the brain is in Shielding: it sets the animator's
 * "Defense" bool on entry and clears it on exit. The physics and animator overrides do nothing
 * beyond the base call and the permission check.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;


namespace Dravirel.TALSAREL.States
{
    public class Turtle_Hiding : PXState
    {
        bool hasPermission => _brain.CurrentState == Type;
        public override TALSARELState Type => TALSARELState.Shielding;

        public override void Initialize(AIBrain brain)
        {
            base.Initialize(brain);
        }

        public override void EnterState()
        {
            base.EnterState();

            // Stays set until ExitState clears it, so the pose lasts the whole Shielding state.
            _brain._animator.SetBool("Defense", true);
        }

        public override void ExitState()
        {
            base.ExitState();

            _brain._animator.SetBool("Defense", false);
        }

        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (!hasPermission)
                return;

        }

        public override void UpdateAnimator()
        {
            base.UpdateAnimator();

            if (!hasPermission)
                return;

        }

    }
}
