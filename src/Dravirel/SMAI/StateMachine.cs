/*
 * Base for component state machines. SetState swaps States and toggles the enabled flag of their
 * SubStates, and FixedUpdate fires the current state's OnUpdate once per physics step.
 */
using UnityEngine;

namespace Dravirel.SMAI{
    public abstract class StateMachine : MonoBehaviour
    {
        public State currentState;
        public State previousState;
        public void SetState(State state)
        {
            if(state != currentState)
            {
                previousState = currentState;
                currentState = state;
                // The new OnEnter runs before the old SubStates are disabled and before OnExit
                // fires. Enabling runs last, so a SubState listed in both states stays enabled.
                currentState.OnEnter.Invoke();

                foreach(SubState subState in previousState.subStates)
                {
                    subState.enabled = false;
                }

                previousState.OnExit.Invoke();

                foreach(SubState subState in currentState.subStates)
                {
                    subState.enabled = true;
                }
            }
        }

        void FixedUpdate()
        {
            currentState.OnUpdate.Invoke();
        }
    }

    /// <summary>
    /// Empty base class for the components that a State switches on and off.
    /// </summary>
    public abstract class SubState : MonoBehaviour
    {
    }
}
