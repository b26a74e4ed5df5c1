/*
 * State for a hit reaction. Enter stamps the start time and sets the animator's Damage flag,
 * Execute returns to the state machine's previousState once the time limit passes, and Exit clears
 * the flag. Its components are fetched from the state machine's GameObject at construction.
 */
using UnityEngine;

namespace Noyah.AI
{
    public class HitBehaviour : IBehaviour
    {

        float hitStartTime;
        float hitTime { get { return Time.time - hitStartTime; } }
        /// <summary>
        /// Seconds the state lasts when the constructor without a limit is used.
        /// </summary>
        float hitTimeLimit = 1.0f;

        private AIStateMachine myStateMachine;
        private GameObject entity;
        private Animator animator;
        private Rigidbody2D rb2d;

        public HitBehaviour(AIStateMachine myStateMachine)
        {
            this.myStateMachine = myStateMachine;
            entity = this.myStateMachine.gameObject;
            animator = entity.GetComponent<Animator>();
            rb2d = entity.GetComponent<Rigidbody2D>();
        }

        public HitBehaviour(AIStateMachine myStateMachine, float hitTimeLimit)
        {
            this.myStateMachine = myStateMachine;
            entity = this.myStateMachine.gameObject;
            animator = entity.GetComponent<Animator>();
            rb2d = entity.GetComponent<Rigidbody2D>();
            this.hitTimeLimit = hitTimeLimit;
        }

        public void Enter()
        {
            hitStartTime = Time.time;
            animator.SetBool("Damage", true);
        }

        public void Execute()
        {
            if (hitTime > hitTimeLimit)
            {
                // This ChangeState call runs Exit here, then records this state as previousState.
                myStateMachine.ChangeState(myStateMachine.previousState);
            }
        }

        public void Exit()
        {
            animator.SetBool("Damage", false);
        }

        public void FixedExecute()
        {

        }
    }
}
