/*
 * Walks a ground enemy in a random direction while the brain is in Wandering. On entry it faces
 * Right when PXDice.GiveMe(50f) is true and Left otherwise. Each physics tick it moves in that
 * facing unless fallSensor finds no ground ahead, and the animator's "Speed" mirrors that stop.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;

namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Ground_Wandering : PXState
    {
        [HideInInspector]
        public Sensor fallSensor;



        bool hasPermission => _brain.CurrentState == Type;
        bool willFall => fallSensor != null && fallSensor.DetectedObjects.Count == 0;
        public override TALSARELState Type => TALSARELState.Wandering;




        public override void EnterState()
        {
            base.EnterState();

            if (PXDice.GiveMe(50f))
                _brain.Face(FacingDirections.Right);
            else
                _brain.Face(FacingDirections.Left);
        }


        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (!hasPermission)
                return;


            // At an edge the enemy stops but keeps its facing, so it stays stopped until the state
            // is entered again.
            if (willFall)
            {
                _brain._rb2d.velocity = new Vector2(0f, _brain._rb2d.velocity.y);
                return;
            }


            // Horizontal speed is MoveSpeed * fixedDeltaTime in the facing direction; vertical
            // velocity is kept.
            if (_brain.IsFacingRight)
                _brain._rb2d.velocity = new Vector2(_brain.MoveSpeed * Time.fixedDeltaTime, _brain._rb2d.velocity.y);
            else
                _brain._rb2d.velocity = new Vector2(-_brain.MoveSpeed * Time.fixedDeltaTime, _brain._rb2d.velocity.y);
        }

        public override void UpdateAnimator()
        {
            base.UpdateAnimator();

            if (!hasPermission)
                return;

            if (willFall)
                _brain._animator.SetFloat("Speed", 0f);
            else
                _brain._animator.SetFloat("Speed", 1f);
        }

    }
}
