/*
 * Two ground states for a melee enemy, both using State's cached unit, rigidbody, animator and
 * flipper. Walk moves left or right at the unit's speed plus a per-instance variation and re-rolls
 * its direction every few seconds. Chasing moves 1.5 times as fast toward a target and stops when
 * within stopDistance horizontally. Both keep the rigidbody's vertical velocity, zero horizontal
 * speed while the unit is paralized or snared, and report horizontal speed to the animator.
 */
using UnityEngine;

namespace TordeVel.AI.StateMachine.GroundMelee {
    internal class Chasing : State {
        public float giveUpDistance = 20;
        public float speedVariation = 15;
        public Transform target;

        private Vector2 speed = Vector2.zero;
        private int     direction = 1;
        private float   choosedVariation;

        public int stopDistance = 3;

        public void Start() {
            // Runs State's component caching, then rolls this instance's speed offset in [-15,
            // 15].
            base.Start();
            choosedVariation = Random.Range(-speedVariation, speedVariation);
        }

        public override void Enter() {
            ChooseDirection();
        }

        void ChooseDirection() {
            // Both points share the chaser's y, so this measures the horizontal gap alone. Within
            // stopDistance (3), direction becomes 0 and the flip is skipped.
            if (Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(target.position.x, transform.position.y)) < stopDistance) {
                direction = 0;
                return;
            }

            if (transform.position.x > target.position.x) {
                direction = -1;
            }
            else {
                direction = 1;
            }
            
            // flipper is normally set by State.Start. This fallback fetches or adds one if it is
            // still missing.
            if (flipper == null) {
                flipper = GetComponent<Flip>();
                
                // I need this because i made a little change to acept NPC flip
                if (flipper == null) {
                    flipper = gameObject.AddComponent<Flip>();
                }
            }
            
            // Passes a point one unit opposite to direction, at the target's height. How that
            // point is used is up to Flip.FlipTo.
            flipper.FlipTo(new Vector2(transform.position.x - direction, target.position.y));
        }

        public override void Exit() {
            // target is cleared on exit, so it must be assigned again before the next Enter, which
            // reads it.
            target    = null;
        }
        public override void FixedTick() {
            if (unit.paralized || unit.snared) {
                speed.x      = 0;
                speed.y      = rb2d.velocity.y;
                rb2d.velocity = speed;
                return;
            }

            // Example: moveSpeed 100, variation 10, direction -1 and a 0.02 s step give (110 ×
            // 1.5) × -1 × 0.02 = -3.3 as x velocity.
            speed.x      = ((unit.moveSpeed + choosedVariation) * 1.5f) * direction * Time.fixedDeltaTime;
            speed.y      = rb2d.velocity.y;

            rb2d.velocity = speed;
        }

        public override void Tick() {
            // Direction is re-evaluated every frame, so the chaser turns as soon as the target
            // crosses it.
            ChooseDirection();

            animator.SetFloat("Speed", Mathf.Abs(rb2d.velocity.x));
        }
    }

    internal class Walk : State {
        public float speedVariation         = 15;
        public float timeToChooseDirection  = 4;

        private Vector2 speed            = Vector2.zero;
        private int     direction        = 1;
        private float   choosedVariation;
        private float   lastDirectionChoose;

        private TordeVel.Movement.Scapegoat scapegoat;

        public void Start() {
            base.Start();
            choosedVariation = Random.Range(-speedVariation, speedVariation);
            scapegoat = GetComponent<TordeVel.Movement.Scapegoat>();
        }

        public override void Enter() {
            ChooseDirection();
        }

        void ChooseDirection() {
            lastDirectionChoose = Time.time;
            
            // Random.Range over ints excludes 101. Values 0–49 (50 of 101) go left and 50–100 go
            // right.
            if (Random.Range(0, 101) < 50) {
                direction = -1;
            }
            else {
                direction = 1;
            }

            if (scapegoat != null) {
                // When a Scapegoat component is present, its checkTime is stamped with the time of
                // each new direction.
                scapegoat.checkTime = Time.time;
            }
            
            if (flipper == null) {
                flipper = GetComponent<Flip>();
                
                // I need this because i made a little change to acept NPC flip
                if (flipper == null) {
                    flipper = gameObject.AddComponent<Flip>();
                }
            }
            
            flipper.FlipTo(new Vector2(transform.position.x - direction, transform.position.y));
        }

        public override void Exit() {
            
        }
        public override void FixedTick() {
            if (unit.paralized || unit.snared) {
                speed.x      = 0;
                speed.y      = rb2d.velocity.y;
                rb2d.velocity = speed;
                return;
            }

            // Same formula as Chasing but without the 1.5 factor. moveSpeed 100 and variation 10
            // give 2.2 at a 0.02 s step.
            speed.x      = (unit.moveSpeed + choosedVariation) * direction * Time.fixedDeltaTime;
            speed.y      = rb2d.velocity.y;

            rb2d.velocity = speed;
        }

        public override void Tick() {
            // Re-rolled once timeToChooseDirection seconds (4 by default) have passed since the
            // last choice.
            if (lastDirectionChoose + timeToChooseDirection < Time.time) {
                ChooseDirection();
            }

            animator.SetFloat("Speed", Mathf.Abs(rb2d.velocity.x));
        }
    }
}
