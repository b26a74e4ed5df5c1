/*
 * Walks a ground enemy back and forth while the brain is in Wandering. Entry restarts a direction
 * interval and a start delay, and picks a direction at once. ProcessState advances the interval,
 * which re-picks direction at random each timeToChooseDirection seconds. FixedProcessState turns
 * direction into velocity, holding still until the delay ends.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;


namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Wandering : PXState
    {
        [SerializeField]
        float timeToChooseDirection = 3f;
        public float delayToStartWandering;

        /// <summary>
        /// Multiplier for velocity: 1 is right, -1 is left.
        /// </summary>
        float direction = 1f;
        PXInterval _chooseDirectionInterval;
        PXTimer _wanderingDelay;

        public override TALSARELState Type => TALSARELState.Wandering;



        public override void Initialize(AIBrain brain)
        {
            base.Initialize(brain);
            _chooseDirectionInterval = new PXInterval(timeToChooseDirection);
            _chooseDirectionInterval.OnInterval += ChooseDirection;

            _wanderingDelay = new PXTimer();

        }


        public override void ProcessState()
        {
            base.ProcessState();

            // Runs whatever the current state is; ExitState stops the interval, so it only fires
            // while wandering.
            _chooseDirectionInterval.Evaluate();
        }


        void ChooseDirection()
        {
            // Right when PXDice.GiveMe(50f) is true, Left otherwise, with facing and direction
            // kept in step.
            if (PXDice.GiveMe(50f))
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



        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (EvaluateConditions())
            {
                // While the timer runs, horizontal velocity stays 0 and vertical velocity is kept.
                if (delayToStartWandering > 0f && _wanderingDelay.Waiting)
                {
                    _brain._rb2d.velocity = new Vector2(0f ,_brain._rb2d.velocity.y);
                    return;
                }

                // For example, MoveSpeed 100, direction 1 and a 0.02 s step give 2 horizontally.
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


        bool EvaluateConditions() => statePermitted && _brain.CurrentState == TALSARELState.Wandering;


        public override void EnterState()
        {
            base.EnterState();

            // Stopping before starting restarts the period from zero on each entry.
            _chooseDirectionInterval.StopInterval();
            _chooseDirectionInterval.StartInterval();

            _wanderingDelay.ClearTimer();
            _wanderingDelay.StartTimer(delayToStartWandering, false);

            // Picks a direction at once instead of waiting for the first interval.
            ChooseDirection();
        }

        public override void ExitState()
        {
            base.ExitState();
            _chooseDirectionInterval.StopInterval();
        }

    }
}
