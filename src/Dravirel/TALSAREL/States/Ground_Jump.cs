/*
 * Makes a ground enemy jump when jumpSensor detects something while the brain is Chasing or
 * Wandering and the enemy is grounded. _counter limits this to two jumps for as long as the sensor
 * keeps detecting, and resets when the sensor clears. stuck reports more than one jump during the
 * same detection.
 */
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;


namespace Dravirel.TALSAREL.States
{
    using Time = UnityEngine.Time;
    public class Ground_Jump : PXState
    {
        public Sensor jumpSensor;

        float _counter;

        public override TALSARELState Type => TALSARELState.Jumping;
        /// <summary>
        /// True after the second jump, since _counter only grows by whole steps and stops at 2.
        /// </summary>
        public bool stuck => _counter > 1f;

        bool isWalking
        {
            get
            {
                // Only Chasing and Wandering count as walking; the jump works even though Jumping
                // is not the current state.
                if ((_brain.CurrentState == TALSARELState.Chasing || _brain.CurrentState == TALSARELState.Wandering))
                    return true;

                return false;
            }
        }


        public override void FixedProcessState()
        {
            base.FixedProcessState();

            if (jumpSensor != null && jumpSensor.DetectedObjects.Count > 0)
            {
                if (isWalking)
                {
                    // The limit of 2 allows at most two jumps per detection.
                    if (_brain != null && _brain.IsGrounded && _counter < 2f)
                    {
                        // Sets vertical velocity to 900 * fixedDeltaTime, which is 18 with a 0.02
                        // s step, and keeps horizontal velocity.
                        _brain._rb2d.velocity = new Vector2(_brain._rb2d.velocity.x, 900f * Time.fixedDeltaTime);
                        _counter++;
                    }
                }
            }
            else _counter = 0f;
        }
    }
}
