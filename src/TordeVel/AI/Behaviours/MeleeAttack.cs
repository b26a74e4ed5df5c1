/*
 * Attack behaviour driven from outside through Enter, Execute and Exit. Enter takes the target
 * GameObject as data, faces it and starts the attack animation. Execute restarts the animation
 * every attackRate seconds and turns it off turnOffAnimationTime seconds after each start.
 * CanChange returns false while isAttacking, so a caller that respects it cannot switch away
 * mid-swing.
 */
using UnityEngine;

namespace TordeVel.AI.Behaviours
{
    public class MeleeAttack : IBehaviour
    {

        public override string Id => "MeleeAttack";

        /// <summary>
        /// Selects FlipInvert instead of Flip, swapping which scale sign faces each side.
        /// </summary>
        public bool invert = false;

        public bool isAttacking = false;
        public float attackRate = 2;
        public float turnOffAnimationTime = 1;

        /// <summary>
        /// Seconds after the last attack before Execute turns the body toward the target again.
        /// </summary>
        public float dummyTime = 1;
        float lastAttack = 0;

        float speed;
        bool facingRight = false;

        float frequency;

        public string animatorParameter;
        public bool isAnimatorParameterBoolean;

        public bool canFlip = false;

        Animator animator;
        Rigidbody2D rb2d;

        Vector2 direction;
        Vector2 normalizedDirection;

        float lastDirectionCheck;

        GameObject target;

        private void Start()
        {
            animator = GetComponent<Animator>();
            rb2d = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// A target to the left gives scale.x 1 and one to the right gives -1. Equal x leaves the
        /// scale unchanged.
        /// </summary>
        private void Flip(Vector2 position)
        {
            if (transform.position.x > position.x)
            {
                Vector3 scale = transform.localScale;
                scale.x = 1;
                transform.localScale = scale;
            }
            else
            {
                if (transform.position.x < position.x)
                {
                    Vector3 scale = transform.localScale;
                    scale.x = -1;
                    transform.localScale = scale;
                }
            }
        }

        private void FlipInvert(Vector2 position)
        {
            if (transform.position.x > position.x)
            {
                Vector3 scale = transform.localScale;
                scale.x = -1;
                transform.localScale = scale;
            }
            else
            {
                if (transform.position.x < position.x)
                {
                    Vector3 scale = transform.localScale;
                    scale.x = 1;
                    transform.localScale = scale;
                }
            }
        }

        public override void Enter(object data = null)
        {
            // data must be a GameObject. Any other type makes the cast throw, and null fails on
            // target.transform.
            target = (GameObject)data;
            Flip(target.transform.position);
            // Starting the clock here delays the next restart by a full attackRate.
            lastAttack = Time.time;
            RunAnimation(true);
            isAttacking = true;
            if (canFlip)
            {
                if (invert)
                {
                    FlipInvert(target.transform.position);
                }
                else
                {
                    Flip(target.transform.position);
                }
            }
        }
        public override void Execute()
        {
            rb2d.velocity = new Vector2(speed * Time.deltaTime, rb2d.velocity.y);
       
            // Example with attackRate 2 and turnOffAnimationTime and dummyTime both 1: after 1
            // second the animation turns off and the body re-faces the target, and after 2 seconds
            // the attack starts again.
            if (Time.time > lastAttack + attackRate)
            {
                RunAnimation(true);
                lastAttack = Time.time;
                isAttacking = true;
            }
            else
            {
                if (Time.time > lastAttack + turnOffAnimationTime)
                {
                    RunAnimation(false);
                    isAttacking = false;
                }

                if (Time.time > lastAttack + dummyTime)
                {
                    if (invert)
                    {
                        FlipInvert(target.transform.position);
                    }
                    else
                    {
                        Flip(target.transform.position);
                    }
                }
            }

            if (canFlip)
            {
                if (invert)
                {
                    FlipInvert(target.transform.position);
                }
                else
                {
                    Flip(target.transform.position);
                }

            }
        }
        public override void FixedExecute()
        {
        }

        public override void Exit()
        {
            // Stops horizontal motion and keeps vertical velocity.
            rb2d.velocity = new Vector2(0, rb2d.velocity.y);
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

        public override bool CanChange()
        {
            return !isAttacking;
        }
    }
}
