/*
 * Moves a flying enemy toward a point above its target while the brain is in Chasing. LastPosition
 * samples the target every 0.5 s, starting 0.1 s after entry, and raises the sample by flyHeight.
 * FixedProcessState then moves the transform toward that sample and faces the target.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;


namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Fly_Chasing : PXState
    {
        [HideInInspector]
        public float flyHeight;

        Vector3 _lastPosition;
        bool hasPermission => _brain.CurrentState == Type;
        public override TALSARELState Type => TALSARELState.Chasing;



        public override void EnterState()
        {
            base.EnterState();

            _brain._animator.SetFloat("Speed", 1f);
            // The target point is refreshed only every 0.5 s, so the enemy heads toward where the
            // target was rather than following it exactly.
            InvokeRepeating(nameof(LastPosition), 0.1f, 0.5f);
        }

        public override void ExitState()
        {
            // Clears horizontal velocity and keeps vertical velocity.
            _brain._rb2d.velocity = new Vector2(0f, _brain._rb2d.velocity.y);
            _brain._animator.SetFloat("Speed", 0f);
        }

        public void LastPosition()
        {
            if (_brain.target == null)
                return;

            _lastPosition = _brain.target.transform.position;
            _lastPosition.y += flyHeight;
        }

        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (!hasPermission)
                return;

            CheckDirection();


            // The step per physics tick is MoveSpeed * 0.025 * fixedDeltaTime; for example,
            // MoveSpeed 100 with a 0.02 s step gives 0.05 units.
            transform.position = Vector3.MoveTowards(transform.position, _lastPosition, _brain.MoveSpeed * 0.025f * Time.fixedDeltaTime);
        }

        public void CheckDirection()
        {
            if (_brain.targetTransform.position.x > transform.position.x)
                _brain.Face(FacingDirections.Right);
            else
                _brain.Face(FacingDirections.Left);
        }
    }
}
