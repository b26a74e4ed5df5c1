/*
 * Moves a ground enemy horizontally toward its target while the brain is in Chasing. EnterState
 * picks a direction at once and restarts a start delay. ProcessState re-picks the direction every
 * frame unless it is locked, and FixedProcessState turns direction into velocity. Other components
 * lock and unlock direction changes, with an optional delay, through the public methods.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;


namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class SimpleChasing : PXState
    {
        /// <summary>
        /// While the timer runs, horizontal velocity is held at 0.
        /// </summary>
        public float delayToStartChasing;
        /// <summary>
        /// While true, ProcessState does not change direction; EnterState clears it.
        /// </summary>
        public bool lockChooseDirection;
        /// <summary>
        /// Horizontal gap below which the enemy stops re-aiming.
        /// </summary>
        public float offset = 1.25f;
        /// <summary>
        /// When true, coming within offset stops the enemy; when false, it keeps its last
        /// direction.
        /// </summary>
        public bool resetSpeedOnOffsetOverflow = true;

        /// <summary>
        /// Multiplier for velocity: 1 is right, -1 is left, 0 is stopped.
        /// </summary>
        float direction = 1f;
        PXTimer _chasingDelay;
        Transform _transform;

        public override TALSARELState Type => TALSARELState.Chasing;




        public override void Initialize(AIBrain brain)
        {
            base.Initialize(brain);
            _chasingDelay = new PXTimer();
            _transform = GetComponent<Transform>();
        }


        public override void ProcessState()
        {
            base.ProcessState();

            if (EvaluateConditions() && !lockChooseDirection)
                ChooseDirection(true);
        }


        void ChooseDirection(bool useOffset)
        {

            if (_brain.HasTarget)
            {
                // For example, a gap of 1.0 with offset 1.25 gives -0.25, which is inside the
                // offset, so direction becomes 0 or stays unchanged. A gap of 2.0 gives 0.75, so
                // the enemy re-aims.
                if(useOffset && (Mathf.Abs(_transform.position.x - _brain.targetTransform.position.x) - offset) < 0f)
                {
                    if (resetSpeedOnOffsetOverflow)
                        direction = 0f;
                    return;
                }


                // When x values are equal, the enemy goes Left.
                if (_transform.position.x < _brain.targetTransform.position.x)
                {
                    direction = 1f;
                    _brain.Face(FacingDirections.Right);
                }
                else
                {
                    direction = -1f;
                    _brain.Face(FacingDirections.Left);
                }
            }
        }


        /// <summary>
        /// Cancels any pending delayed unlock, so an unlock scheduled earlier cannot release this
        /// new lock.
        /// </summary>
        public void LockDirectionChange()
        {
            CancelInvoke(nameof(UnlockDirectionDelayed));
            lockChooseDirection = true;
        }
        /// <summary>
        /// Unlocks after delay seconds through Invoke; a later LockDirectionChange cancels it.
        /// </summary>
        public void UnlockDirectionChange(float delay = 0f)
        {
            Invoke(nameof(UnlockDirectionDelayed), delay);
        }

        void UnlockDirectionDelayed()
        {
            lockChooseDirection = false;
        }

        



        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (EvaluateConditions())
            {
                if (delayToStartChasing > 0f && _chasingDelay.Waiting)
                {
                    _brain._rb2d.velocity = new Vector2(0f ,_brain._rb2d.velocity.y);
                    return;
                }

                // For example, MoveSpeed 100, direction -1 and a 0.02 s step give -2 horizontally;
                // vertical velocity is kept.
                _brain._rb2d.velocity = new Vector2(_brain.MoveSpeed * direction * Time.fixedDeltaTime, _brain._rb2d.velocity.y);
            }
        }



        public override void UpdateAnimator()
        {
            base.UpdateAnimator();
            if (EvaluateConditions())
            {
                _brain._animator.SetFloat("Speed", 1f);
            }
        }


        bool EvaluateConditions() => statePermitted && _brain.CurrentState == TALSARELState.Chasing;


        public override void EnterState()
        {
            base.EnterState();

            // Clears any lock left from the previous chase, so aiming resumes on entry.
            lockChooseDirection = false;
            _chasingDelay.ClearTimer();
            _chasingDelay.StartTimer(delayToStartChasing, false);
            // Ignores offset here, so a direction of 0 left from the last chase is replaced even
            // when the target starts within offset.
            ChooseDirection(false);
        }

        public override void ExitState()
        {
            base.ExitState();
        }


    }
}
