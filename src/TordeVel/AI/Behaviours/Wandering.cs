/*
 * Wandering behaviour. Start picks a fixed speed from speedRange. Every frequency seconds Execute
 * flips a coin for left or right and sets the facing through the scale's x sign, and FixedExecute
 * applies that direction as horizontal velocity. invert swaps which scale sign goes with each
 * direction.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TordeVel.AI.Behaviours
{
    public class Wandering : IBehaviour
    {
        /// <summary>
        /// Start picks a float between x and y, so the defaults give a speed from 440 to 720.
        /// </summary>
        public Vector2 speedRange = new Vector2(440, 720);
        [SerializeField]
        float speed;

        public float frequency = 2;

        public bool facingRight = false;

        public bool invert = false;

        public override string Id => "Wandering";

        public string animatorParameter;
        public bool isAnimatorParameterBoolean;

        Animator animator;
        Rigidbody2D rb2d;

        Vector2 direction;
        Vector2 normalizedDirection;

        float lastDirectionCheck;

        [Header("Events")]
        public UnityEvent OnWandering;

        private void Start()
        {
            animator = GetComponent<Animator>();
            rb2d = GetComponent<Rigidbody2D>();
            speed = Random.Range(speedRange.x, speedRange.y);
        }

        public void DefineDirection()
        {
            // Returns early if Start has not yet cached the body.
            if (rb2d == null)
            {
                return;
            }

            // The int overload returns 0 to 100, so right is chosen on 51 of the 101 values.
            if(Random.Range(0, 101) >= 50)
            {
                direction = Vector2.right;
                Vector3 scale = rb2d.transform.localScale;
                scale.x = -1;
                rb2d.transform.localScale = scale;
                facingRight = true;
            }
            else
            {
                direction = Vector2.left;
                Vector3 scale = rb2d.transform.localScale;
                scale.x = 1;
                rb2d.transform.localScale = scale;
                facingRight = false;
            }

            // The directions are already unit vectors, so no normalizing is needed.
            normalizedDirection = direction;
            lastDirectionCheck = Time.time;
        }

        public void DefineDirectionInverted()
        {
            if (rb2d == null)
            {
                return;
            }

            if (Random.Range(0, 101) >= 50)
            {
                direction = Vector2.left;
                Vector3 scale = rb2d.transform.localScale;
                scale.x = -1;
                rb2d.transform.localScale = scale;
                facingRight = true;
            }
            else
            {
                direction = Vector2.right;
                Vector3 scale = rb2d.transform.localScale;
                scale.x = 1;
                rb2d.transform.localScale = scale;
                facingRight = false;
            }

            normalizedDirection = direction;
            lastDirectionCheck = Time.time;
        }
        /// <summary>
        /// Resets the timer only, so the previous direction carries on after re-entering. Before
        /// the first DefineDirection the direction is zero and the body does not move horizontally.
        /// </summary>
        public override void Enter(object data = null)
        {
            lastDirectionCheck = Time.time;
        }
        public override void Execute()
        {
            if (Time.time > lastDirectionCheck + frequency)
            {
                if (invert)
                {
                    DefineDirectionInverted();
                }
                else
                {
                    DefineDirection();
                }
            }
            RunAnimation(true);
        }
        public override void FixedExecute()
        {
           // With direction x 1, speed 600 and fixedDeltaTime 0.02, horizontal velocity is 12.
           rb2d.velocity = new Vector2(normalizedDirection.x * speed * Time.fixedDeltaTime, rb2d.velocity.y);
        }

        public override void Exit()
        {
            // Unlike the Exit of Idle and MeleeAttack, this also zeroes vertical velocity.
            rb2d.velocity = Vector2.zero;
            RunAnimation(false);
        }

        public void RunAnimation(bool run)
        {
            if (run)
            {
                if (isAnimatorParameterBoolean)
                {
                    animator.SetBool(animatorParameter, true);
                }
                else
                {
                    animator.SetFloat(animatorParameter, 1);
                }

            }
            else
            {
                if (isAnimatorParameterBoolean)
                {
                    animator.SetBool(animatorParameter, false);
                }
                else
                {
                    animator.SetFloat(animatorParameter, 0);
                }
            }
        }
    }
}
