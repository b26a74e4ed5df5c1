/*
 * Moves a summoned companion after its target while the brain is in Wandering. Every 0.1 s,
 * starting 0.1 s after entry, it samples the target position raised by flyHeight. Each physics
 * tick it lerps toward that sample and faces the target. Once within minimumDistance of the target
 * it stops moving and faces the side the caster is on relative to the target.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;


namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Summon_Following : PXState
    {
        public float minimumDistance = 0.5f;
        public float speedMultiplier = 1f;

		public Transform caster;
        public Transform target;
        [HideInInspector]
        public float flyHeight;

        Vector3 _lastPosition;

        /// <summary>
        /// True when the caster is to the right of the target.
        /// </summary>
        bool casterFacingRight => caster.position.x > target.position.x;
        bool hasPermission => _brain.CurrentState == Type;
        /// <summary>
        /// Measured to the target itself, not to the raised sample point.
        /// </summary>
        bool isClose => Vector3.Distance(target.position, transform.position) <= minimumDistance;
        public override TALSARELState Type => TALSARELState.Wandering;


        public override void EnterState()
        {
            base.EnterState();

            _brain._animator.SetFloat("Speed", 1f);
            InvokeRepeating(nameof(LastPosition), 0.1f, 0.1f);
        }

        public override void ExitState()
        {
            _brain._rb2d.velocity = new Vector2(0f, _brain._rb2d.velocity.y);
            _brain._animator.SetFloat("Speed", 0f);
        }

        public void LastPosition()
        {
            _lastPosition = target.transform.position;
            _lastPosition.y += flyHeight;
        }

        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (!hasPermission)
                return;

            
            if (isClose)
            {
                FaceWithCaster();
                return;
            }

            CheckDirection();


			// Lerp covers a fraction of the remaining gap each tick: MoveSpeed 5, a 0.02 s step
			// and multiplier 1 give 0.1, so the summon eases in as it nears the point. A fraction
			// above 1 is clamped.
			transform.position = Vector3.Lerp(transform.position, _lastPosition, _brain.MoveSpeed * Time.fixedDeltaTime * speedMultiplier);
        }

		public void FaceWithCaster()
		{
			if (casterFacingRight)
                _brain.Face(FacingDirections.Right);
            else
                _brain.Face(FacingDirections.Left);
		}

        public void CheckDirection()
        {
            if (target.position.x > transform.position.x)
                _brain.Face(FacingDirections.Right);
            else
                _brain.Face(FacingDirections.Left);
        }
    }
}
