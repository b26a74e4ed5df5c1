/*
 * IBehaviour that stores the state machine passed to its constructor.
 */
using System;
namespace Noyah.AI
{
    public class FlyBehavior : IBehaviour
    {
        private AIStateMachine stateMachine;

        public FlyBehavior(AIStateMachine stateMachine)
        {
            this.stateMachine = stateMachine;
        }

        public void Enter()
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }

        public void Exit()
        {
            throw new NotImplementedException();
        }

        public void FixedExecute()
        {
            throw new NotImplementedException();
        }
    }
}
