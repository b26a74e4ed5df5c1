/*
 * Makes a slime hop each time it enters Wandering or Chasing, on the server only. Each entry sets
 * the jump force, sets the "Jump" bool, applies an upward impulse after jumpDelay and clears the
 * bool a little later. When chasing with the defaults, the impulse comes at 0.3 s, "Jump" clears
 * at 0.5 s, and SimpleChasing's direction, locked at the impulse, unlocks 1 s after that.
 * UpdateAnimator feeds "Grounded" and "VSpeed", and zeroes them out during knockback.
 */
using UnityEngine;


namespace Dravirel.TALSAREL.States.Slime
{
    [RequireComponent(typeof(Wandering))]
    [RequireComponent(typeof(SimpleChasing))]
    public class SlimeJump : PXState
    {
        public Transform groundCheckPoint;
        public float wanderingJumpForce = 14f;
        public float attackingJumpForce = 11f;
        [HideInInspector]
        public float jumpForce = 14f;
        public float jumpDelay = 0.3f;

        Wandering _wandering;
        SimpleChasing _simpleChasing;


        #region PX METHODS

        /// <summary>
        /// Subscribes to both states' entry callbacks; entries that happen before Start runs
        /// produce no jump.
        /// </summary>
        void Start()
        {
            _wandering = GetComponent<Wandering>();
            _wandering.OnStateEnter += OnEnterWandering;

            _simpleChasing = GetComponent<SimpleChasing>();
            _simpleChasing.OnStateEnter += OnEnterChasing;
        }

        void OnEnterWandering()
        {
            if (isServer)
            {
                jumpForce = wanderingJumpForce;
                _brain._animator.SetBool("Jump", true);
                Invoke(nameof(ApplyForce), jumpDelay);
                Invoke(nameof(DisableJumpParameter), 0.6f);
            }
        }
        void OnEnterChasing()
        {
            if (isServer)
            {
                jumpForce = attackingJumpForce;
                _brain._animator.SetBool("Jump", true);
                Invoke(nameof(ApplyForce), jumpDelay);
                Invoke(nameof(DisableJumpParameter), 0.5f);
            }
        }

        void ApplyForce()
        {
            // Locks SimpleChasing's direction at take-off, so the slime does not turn in mid-air.
            _simpleChasing.LockDirectionChange();
            // An impulse adds straight to vertical velocity, scaled by the body's mass, and leaves
            // horizontal motion alone.
            _brain._rb2d.AddForce(new Vector2(0f, jumpForce), ForceMode2D.Impulse);
        }

        void DisableJumpParameter()
        {
            // Direction changes resume 1 s after the animation bool clears.
            _simpleChasing.UnlockDirectionChange(1f);
            _brain._animator.SetBool("Jump", false);
        }

        public override void UpdateAnimator()
        {
            base.UpdateAnimator();
            if (isServer)
            {
                // During knockback, the jump pose and vertical speed are forced off instead of
                // following the body.
                if (!_brain._entity.Knockback.knockbacking)
                {
                    _brain._animator.SetBool("Grounded", _brain.IsGrounded);
                    _brain._animator.SetFloat("VSpeed", _brain._rb2d.velocity.y);
                }
                else
                {
                    _brain._animator.SetBool("Jump", false);
                    _brain._animator.SetFloat("VSpeed", 0f);
                }
            }
        }

        #endregion
    }

}
