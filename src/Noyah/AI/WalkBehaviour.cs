/*
 * Random wandering state for ground enemies, driven by speed and direction odds read through the
 * IWalk component. It rerolls a left, right or idle direction at a set interval, turns back when a
 * forward ray hits something, and sets horizontal velocity each physics step. Execute handles
 * timing, sprite flipping and animation, and FixedExecute handles physics. Both stand down while
 * the component reports a knockback.
 */
using UnityEngine;

namespace Noyah.AI
{
    public class WalkBehaviour : IBehaviour
    {
        private BehaviourUtils.Direction direction;
        private Vector2 frontSensorDirection = new Vector2(1, 0);
        private float newDirectionStartTime;
        /// <summary>
        /// Nullable so the speed is captured once, on the first variable-speed roll, and later
        /// rolls never compound.
        /// </summary>
        private float? baseSpeed;
        private bool facingRight;
        private Rigidbody2D rb;
        private AIStateMachine myStateMachine;
        private Animator animator;
        private IWalk enemyProperties;
        private AISensor frontSensor;
        private float directionTime { get { return Time.time - newDirectionStartTime; } }

        public WalkBehaviour(AIStateMachine myStateMachine)
        {
            this.myStateMachine = myStateMachine;
            // Expects an EnemyAIEntity on the state machine's GameObject; only the Melee type
            // assigns enemyProperties, which later calls rely on.
            EnemyAIEntity entity = myStateMachine.gameObject.GetComponent<EnemyAIEntity>();
            BehaviourUtils.EnemyType currentEnemyType = entity.enemyType;

            switch (currentEnemyType)
            {
                case BehaviourUtils.EnemyType.Melee:
                    enemyProperties = entity.GetComponent<Noyah.Creatures.Enemies.Melee>();
                    break;
            }

            frontSensor = new AISensor(2f, entity.mask);

        }

        public void Enter()
        {
            // Components are fetched on each entry, so Execute and FixedExecute need Enter to have
            // run first.
            rb = myStateMachine.gameObject.GetComponent<Rigidbody2D>();
            animator = myStateMachine.gameObject.GetComponent<Animator>();
            DefineDirection();
        }

        public void Execute()
        {

            if (enemyProperties.isKnockBacking())
            {
                // Melee turns the body to face a hit, so the facing is read back from its scale.
                facingRight = myStateMachine.gameObject.transform.localScale.x < 0;
                // Rerolling on every frame of a knockback also restarts the direction timer.
                DefineDirection();
                return;
            }

            // For example, with a rate of 3 a new direction is rolled once 3 seconds have passed
            // since the last roll or sensor turn.
            if (directionTime > enemyProperties.GetMovementUpdateRate())
            {
                DefineDirection();
            }

            TurnEntity();
            AnimatorController();
        }

        public void Exit()
        {
        }

        public void FixedExecute()
        {
            // Skipping here keeps Movement from overwriting the velocity Melee sets during a
            // knockback.
            if (enemyProperties.isKnockBacking())
                return;
            // Sensor runs first so that a turn it forces applies in the same step.
            Sensor();
            Movement();
        }

        private void Movement()
        {

            int dir = 0;
            switch (direction)
            {
                case BehaviourUtils.Direction.Left:
                    dir = -1;
                    break;

                case BehaviourUtils.Direction.Right:
                    dir = 1;
                    break;

                case BehaviourUtils.Direction.None:
                    dir = 0;
                    break;

                default:
                    dir = 0;
                    break;
            }
            // Vertical velocity is kept. Speed is multiplied by the fixed step, so speed 100 with
            // a 0.02 s step gives 2 units per second.
            rb.velocity = new Vector2(dir * enemyProperties.GetSpeed() * Time.fixedDeltaTime, rb.velocity.y);
        }

        private void TurnEntity()
        {
            if (rb.velocity.x > 0 && !facingRight)
            {
                Flip();
            }
            else if (rb.velocity.x < 0 && facingRight)
            {
                Flip();
            }
        }

        private void Flip()
        {
            facingRight = !facingRight;
            Vector3 vscale = myStateMachine.gameObject.transform.localScale;
            vscale.x *= -1;
            myStateMachine.gameObject.transform.localScale = vscale;
        }

        private void AnimatorController()
        {
            animator.SetFloat("Speed", Mathf.Abs(rb.velocity.x));
        }

        public void DefineDirection()
        {

            int random = UnityEngine.Random.Range(0, 100);
            // Range(0, 100) gives 0 to 99. With left 30 and right 70, rolls of 0 to 29 walk left,
            // 71 to 99 walk right, and 30 to 70 stand still.
            if (random < enemyProperties.GetWalkLeftPriority())
            {
                direction = BehaviourUtils.Direction.Left;
            }
            else if (random > enemyProperties.GetWalkRightPriority())
            {
                direction = BehaviourUtils.Direction.Right;
            }
            else
            {
                direction = BehaviourUtils.Direction.None;
            }

            newDirectionStartTime = Time.time;
            if (enemyProperties.isVarSpeed())
            {
                // Divides the speed first seen by a factor from 0.5 to 2, so each roll gives 0.5 to
                // 2 times that base speed.
                if (!baseSpeed.HasValue)
                    baseSpeed = enemyProperties.GetSpeed();
                enemyProperties.SetSpeed(baseSpeed.Value / UnityEngine.Random.Range(0.5f, 2f));
            }
        }

        public void Sensor()
        {
            // The ray points the way the entity faces, which only changes when TurnEntity sees the
            // velocity's sign change.
            var hitSense = frontSensor.Fire(myStateMachine.gameObject.transform.position, (facingRight ? frontSensorDirection : -frontSensorDirection) * frontSensor.distance);
            if (hitSense.collider != null)
            {
                if (facingRight)
                {
                    direction = BehaviourUtils.Direction.Left;
                }
                else
                {
                    direction = BehaviourUtils.Direction.Right;
                }
                // Resetting the timer keeps the reversed direction for a full update interval.
                newDirectionStartTime = Time.time;
            }
        }
    }
}
