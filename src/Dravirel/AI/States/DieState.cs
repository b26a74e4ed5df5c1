/*
 * Holds the enemy in its death animation by setting the animator's Death bool on entry and again
 * every frame; it never moves the body.
 */
using UnityEngine;

namespace Dravirel.AI.States
{
    public class DieState : IState
    {
        private StateMachine _stateMachine;
        private Rigidbody2D _rigidbody2D;
        private Animator _animator;
        public DieState(StateMachine stateMachine, Rigidbody2D rigidbody2D, Animator animator)
        {
            _stateMachine = stateMachine;
            _rigidbody2D = rigidbody2D;
            _animator = animator;
        }
        public void Enter()
        {
            _animator.SetBool("Death", true);
        }

        public void Execute()
        {
            // Play Dying Animation
            _animator.SetBool("Death", true);
        }
        
        public void FixedExecute()
        {
        }

        public void Exit()
        {
            // We make sure the mob will not stop his animation; 
        }
    }
}
