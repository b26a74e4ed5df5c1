/*
 * Moves a ground enemy away from its target while the brain is in Escaping. Each frame it faces
 * away from the target. Each physics tick it moves in that facing unless the target is within
 * minimumDistance horizontally or fallSensor finds no ground ahead. The animator's "Speed" follows
 * the same stop conditions.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;


namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Ground_Escape : PXState
    {
        /// <summary>
        /// Detecting nothing means no ground ahead; without a sensor, willFall is always false.
        /// </summary>
        public Sensor fallSensor;

        public float minimumDistance = 1f;

        bool hasPermission => _brain.CurrentState == Type;
        bool willFall => fallSensor != null && fallSensor.DetectedObjects.Count == 0;
        /// <summary>
        /// For example, with minimumDistance 1, a horizontal gap of 0.6 stops movement and 1.5 does
        /// not.
        /// </summary>
        bool xClose => _brain.HasTarget && Mathf.Abs(transform.position.x - _brain.target.transform.position.x) < minimumDistance;

        public override TALSARELState Type => TALSARELState.Escaping;


        public override void ProcessState()
        {
            base.ProcessState();

            if (!hasPermission)
                return;


            CheckDirection();
        }

        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (!hasPermission)
                return;

            // In either case horizontal velocity is zeroed and vertical velocity kept.
            if (xClose || willFall)
            {
                _brain._rb2d.velocity = new Vector2(0f, _brain._rb2d.velocity.y);
                return;
            }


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


            if (xClose || willFall)
                _brain._animator.SetFloat("Speed", 0f);
            else
                _brain._animator.SetFloat("Speed", 1f);
        }


        public void CheckDirection()
        {
            if (xClose)
                return;


            // Reversed from chasing: a target on the right makes it face Left. With no target, or
            // a target level with or left of it, it faces Right.
            if (_brain.HasTarget && _brain.targetTransform.position.x > transform.position.x)
                _brain.Face(FacingDirections.Left);
            else
                _brain.Face(FacingDirections.Right);
        }




    }
}
