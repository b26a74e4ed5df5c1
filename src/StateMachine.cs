/*
 * Runs the current state's Execute and FixedExecute when the owner calls Update and FixedUpdate.
 * On a change it calls Exit on the old state before Enter on the new one.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class StateMachine
{
    public IState currentState;
    public IState previousState;
    public IState nextState;

    public void ChangeState(IState newState)
    {
        // Asking for the active state again does nothing, so that state is not re-entered.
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

    public void Update()
    {
        if(currentState != null)
            currentState.Execute();
    }

    public void FixedUpdate()
    {
        if(currentState != null)
            currentState.FixedExecute();
    }
}
