/*
 * Walks a ground enemy toward its target while the brain is in Chasing. Facing is updated every
 * frame in ProcessState. FixedProcessState sets horizontal velocity from that facing, but stops
 * when the target is horizontally close or when borderSensor finds no ground ahead. UpdateAnimator
 * applies the same stop conditions to the "Speed" parameter, so the animation matches the
 * movement.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;


namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Ground_Chasing : PXState
    {
        [HideInInspector]
        public Sensor borderSensor;

        public float minimumDistance = 1f;

        bool hasPermission => _brain.CurrentState == Type;
        bool willFall => borderSensor != null && borderSensor.DetectedObjects.Count == 0;
        /// <summary>
        /// Uses a fixed 1 unit horizontal gap: a gap of 0.8 counts as close and 1.2 does not.
        /// Vertical distance is ignored.
        /// </summary>
        bool xClose => _brain.HasTarget && Mathf.Abs(transform.position.x - _brain.target.transform.position.x) < 1f;

        public override TALSARELState Type => TALSARELState.Chasing;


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

            // Keeps vertical velocity, so falling and jumping continue while the enemy holds its
            // position.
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
            // Keeps the current facing when close, so small horizontal differences, such as a
            // target almost directly above, do not flip the sprite back and forth.
            if (xClose)
                return;


            // With no target, or with the target level with or to the left of the enemy, the enemy
            // faces Left.
            if (_brain.HasTarget && _brain.targetTransform.position.x > transform.position.x)
                _brain.Face(FacingDirections.Right);
            else
                _brain.Face(FacingDirections.Left);
        }




    }
}
