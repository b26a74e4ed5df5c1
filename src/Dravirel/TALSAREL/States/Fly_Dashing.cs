/*
 * Makes a flying enemy dash past its target while the brain is in Attacking. On entry it adds a
 * speed modifier, sets the "Attack" animation, faces the target and fixes a dash point beyond the
 * target. It then waits attackDelay before moving the transform toward that point each physics
 * tick. ExitState removes the modifier under the same key and stops horizontal motion.
 */
using Dravirel.Helpers;
using Dravirel.RPG;
using SensorToolkit;
using UnityEngine;

namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Fly_Dashing : PXState
    {
        [HideInInspector]
        public float moveSpeedIncreasePercentage = 200f;
        [HideInInspector]
        public float attackDelay = 0.1f;
        public float positionMultiplier = 5f;

        Vector3 _lastPosition;
        StatsModifier _stats;
        PXTimer attackTimer;
        bool hasPermission => _brain.CurrentState == Type;


        public override TALSARELState Type => TALSARELState.Attacking;

        /// <summary>
        /// Creates the timer EnterState relies on, so Start must run before the first entry.
        /// </summary>
        void Start()
        {
            _stats = GetComponent<StatsModifier>();
            attackTimer = new PXTimer();
        }


        public override void EnterState()
        {
            base.EnterState();

            _stats.AddMoveSpeedModifier("FlyDashing", moveSpeedIncreasePercentage, 0f, true);
            _brain._animator.SetBool("Attack", true);


            CheckDirection();


            // Scales the offset to the target, so the dash overshoots it: an offset of (2, 1) with
            // multiplier 5 gives a dash point 10 right and 5 up from the start.
            Vector3 dif = (_brain.target.transform.position - transform.transform.position) * positionMultiplier;
            _lastPosition = transform.position + dif;

            // Clearing before starting restarts the delay on every entry.
            attackTimer.ClearTimer();
            attackTimer.StartTimer(attackDelay, false);
        }

        public override void ExitState()
        {
            _stats.RemoveMoveSpeedModifier("FlyDashing");
            _brain._rb2d.velocity = new Vector2(0f, _brain._rb2d.velocity.y);
            _brain._animator.SetBool("Attack", false);
        }

        /// <summary>
        /// Evaluating every frame is what lets the timer stop Waiting once attackDelay has passed.
        /// </summary>
        private void Update()
        {
            attackTimer.Evaluate();
        }


        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (!hasPermission)
                return;

            // Stays in place during the delay, then moves MoveSpeed * 0.025 * fixedDeltaTime per
            // tick toward the fixed dash point.
            if (!attackTimer.Waiting)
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
