/*
 * Freezes the enemy on entry by zeroing its velocity, then does nothing until the state machine
 * switches away.
 */
using UnityEngine;

namespace Dravirel.AI.States
{
    public class HitState : IState
    {
        private StateMachine _stateMachine;
        private Rigidbody2D _rigidbody2D;
        private Animator _animator;
        
        public HitState(StateMachine stateMachine, Rigidbody2D rigidbody2D, Animator animator)
        {
            _stateMachine = stateMachine;
            _rigidbody2D = rigidbody2D;
            _animator = animator;
        }
        
        public void Enter()
        {
            _rigidbody2D.velocity = Vector2.zero;
        }

        public void Execute()
        {
        }
        
        public void FixedExecute()
        {
        }

        public void Exit()
        {
        }
    }
}
