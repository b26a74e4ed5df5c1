/*
 * Keeps the enemy still horizontally while leaving its vertical velocity alone, so it can still
 * fall or land.
 */
using Mirror;
using UnityEngine;

namespace Dravirel.AI.States
{
    public class IdleState : IState
    {
        private StateMachine _stateMachine;
        private Rigidbody2D _rigidbody2D;
        
        public IdleState(StateMachine stateMachine, Rigidbody2D rigidbody2D)
        {
            _stateMachine = stateMachine;
            _rigidbody2D = rigidbody2D;
        }
        public void Enter()
        {
            Vector2 tempVector = _rigidbody2D.velocity;
            tempVector.x = 0;
            _rigidbody2D.velocity = tempVector;
            return;
        }

        public void Execute()
        {
        }
        
        public void FixedExecute()
        {
            // This runs again on every physics step, so any horizontal velocity added from
            // elsewhere is cleared on the next step.
            Vector2 tempVector = _rigidbody2D.velocity;
            tempVector.x = 0;
            _rigidbody2D.velocity = tempVector;
            return;
        }

        public void Exit()
        {
        }
    }
}
