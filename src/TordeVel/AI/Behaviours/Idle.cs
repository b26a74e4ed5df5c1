/*
 * Idle behaviour: Execute stops horizontal motion every frame and keeps the animator parameter on,
 * while Enter and Exit raise the OnIdle and OffIdle events.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TordeVel.AI.Behaviours
{
    public class Idle : IBehaviour
    {

        public override string Id => "Idle";

        public string animatorParameter;
        public bool isAnimatorParameterBoolean;

        [SerializeField]
        [Header("Events")]
        public UnityEvent OnIdle;
        [SerializeField]
        public UnityEvent OffIdle;

        Animator animator;
        Rigidbody2D rb2d;

        /// <summary>
        /// Execute and Exit use both cached components, so Start must have run before either is
        /// called.
        /// </summary>
        private void Start()
        {
            animator = GetComponent<Animator>();
            rb2d = GetComponent<Rigidbody2D>();
        }

        public override void Enter(object data = null)
        {
            OnIdle.Invoke();
        }
        public override void Execute()
        {
             // Vertical velocity is kept so the body still falls under gravity.
             rb2d.velocity = new Vector2(0, rb2d.velocity.y);
            RunAnimation(true);
        }
        public override void FixedExecute()
        {
        }

        public override void Exit()
        {
            rb2d.velocity = new Vector2(0, rb2d.velocity.y);
            RunAnimation(false);
            OffIdle.Invoke();
        }

        public void RunAnimation(bool run)
        {
            if (run)
            {
                if (isAnimatorParameterBoolean)
                {
                    animator.SetBool(animatorParameter, true);
                }else
                {
                    // In float mode both branches write 0, so on and off differ only when the
                    // parameter is a bool.
                    animator.SetFloat(animatorParameter, 0);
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
                    animator.SetFloat(animatorParameter, 0 );
                }
            }
        }
    }
}
