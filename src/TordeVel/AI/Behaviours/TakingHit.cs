/*
 * Hit-reaction behaviour. Enter raises OnHit and schedules ExitHit after hitTime seconds. Execute
 * keeps the animator parameter on each frame. ExitHit raises OffHit and turns the parameter off,
 * but it does not change behaviour itself, so if Execute is still called afterwards the parameter
 * turns on again.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TordeVel.AI.Behaviours
{
    public class TakingHit : IBehaviour
    {

        public override string Id => "TakingHit";

        public string animatorParameter;
        public bool isAnimatorParameterBoolean;

        public float hitTime;

        [Header("Events")]
        [SerializeField]
        public UnityEvent OnHit;

        [SerializeField]
        public UnityEvent OffHit;

        Animator animator;

        private void Start()
        {
            animator = GetComponent<Animator>();
        }

        public override void Enter(object data = null)
        {
            OnHit.Invoke();
            // Invoke finds the method by name, so this string must stay equal to ExitHit.
            Invoke("ExitHit", hitTime);
        }
        public override void Execute()
        {
            RunAnimation(true);
        }
        public override void FixedExecute()
        {
        }

        /// <summary>
        /// No CancelInvoke happens here, so a pending ExitHit still raises OffHit after an early
        /// Exit.
        /// </summary>
        public override void Exit()
        {
            RunAnimation(false);
        }

        public void ExitHit()
        {
            OffHit.Invoke();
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
                    // In float mode the parameter is 1 when on and 0 when off.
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
