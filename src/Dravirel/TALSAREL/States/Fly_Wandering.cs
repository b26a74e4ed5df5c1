/*
 * Moves a flying enemy horizontally while the brain is in Wandering. It picks a facing on entry,
 * Right when PXDice.GiveMe(50f) is true and Left otherwise, and each physics tick it sets
 * horizontal velocity from the facing while keeping vertical velocity.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;


namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Fly_Wandering : PXState
    {
        bool hasPermission => _brain.CurrentState == Type;
        public override TALSARELState Type => TALSARELState.Wandering;

        public override void Initialize(AIBrain brain)
        {
            base.Initialize(brain);
        }

        public override void EnterState()
        {
            base.EnterState();

            if (PXDice.GiveMe(50f))
                _brain.Face(FacingDirections.Right);
            else
                _brain.Face(FacingDirections.Left);

            _brain._animator.SetFloat("Speed", 1f);

        }

        /// <summary>
        /// Stops horizontal motion and the walk animation; vertical velocity is kept.
        /// </summary>
        public override void ExitState()
        {
            _brain._rb2d.velocity = new Vector2(0f, _brain._rb2d.velocity.y);
            _brain._animator.SetFloat("Speed", 0f);
        }



        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (!hasPermission)
                return;

            // Speed is MoveSpeed * fixedDeltaTime, so MoveSpeed 100 with a 0.02 s step gives 2
            // units per second.
            if (_brain.IsFacingRight)
                _brain._rb2d.velocity = new Vector2(_brain.MoveSpeed * Time.fixedDeltaTime, _brain._rb2d.velocity.y);
            else
                _brain._rb2d.velocity = new Vector2(-_brain.MoveSpeed * Time.fixedDeltaTime, _brain._rb2d.velocity.y);

        }






    }
}
