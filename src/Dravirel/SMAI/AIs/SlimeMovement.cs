/*
 * Makes the slime hop while its state has this SubState enabled. On each physics step where the
 * jump timer is idle and vertical speed is exactly zero, it sets velocity from jumpDistance and
 * jumpHeight, signed by the Slimer's shared direction. For example, 3, 5 and direction -1 give
 * (-3, 5). The timer is advanced in Update and holds off the next hop.
 */
using UnityEngine;
using Dravirel.Helpers;

namespace Dravirel.SMAI.AIs{
    public class SlimeMovement : SubState
    {
        [Header("Movement Properties")]
        public float jumpDistance;
        public float jumpHeight;
        public float timeToNextJump;
        private Slimer slimer;
        private Rigidbody2D rb;

        private PXTimer stoppedTimer;

        void Start(){
            rb = GetComponent<Rigidbody2D>();
            stoppedTimer = new PXTimer();
            slimer       = GetComponent<Slimer>();
        }

        private void Update() {
            stoppedTimer.Evaluate();
        }

        void FixedUpdate(){
            if(!stoppedTimer.isRunning && rb.velocity.y == 0)
            {
                rb.velocity = new Vector2(jumpDistance * slimer.direction, jumpHeight);
                stoppedTimer.StartTimer(timeToNextJump, false);
            }
        }
    }
}
