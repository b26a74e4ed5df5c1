/*
 * Holds the current IBehaviour and drives it. ChangeState runs Exit on the old state, then Enter
 * on the new one, and records the old one as previousState. Update and FixedUpdate forward to
 * Execute and FixedExecute.
 */
using UnityEngine;
namespace Noyah.AI
{
    public class AIStateMachine
    {
        public IBehaviour currentState;
        public IBehaviour previousState;
        public IBehaviour nextState;

        public GameObject gameObject;

        public AIStateMachine(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public void ChangeState(IBehaviour newState)
        {
            if (newState == currentState)
                return;

            nextState = newState;
            if (currentState != null)
            {
                currentState.Exit();
                previousState = currentState;
            }
            currentState = newState;
            currentState.Enter();
        }


        /// <summary>
        /// With same set to true the current state can be restarted: Exit and Enter both run on it,
        /// and previousState then points at that same state.
        /// </summary>
        public void ChangeState(IBehaviour newState, bool same)
        {
            if (!same && newState == currentState)
                return;

            nextState = newState;
            if (currentState != null)
            {
                currentState.Exit();
                previousState = currentState;
            }
            currentState = newState;
            currentState.Enter();
        }

        public void Update()
        {
            if (currentState != null)
                currentState.Execute();
        }

        public void FixedUpdate()
        {
            if (currentState != null)
                currentState.FixedExecute();
        }
    }
}
