/*
 * Plain holder of one current State that forwards Update and FixedUpdate to the state's Tick and
 * FixedTick. The owner must call both, and nothing runs until ChangeState sets a first state.
 */
namespace TordeVel.AI.StateMachine {
    internal class StateMachine {
        public State currentState;

        public void ChangeState(State newState) {
            // The first state is entered without any Exit call, since there is nothing to leave.
            if (currentState == null){
                currentState = newState;
                currentState.Enter();

                return;
            }

            // Requesting the current instance again does nothing: no exit and no re-enter.
            if (currentState == newState){
                return;
            }

            currentState.Exit();

            currentState = newState;
            currentState.Enter();
        }

        public void Update() {
            if (currentState != null){
                currentState.Tick();
            }
        }

        public void FixedUpdate() {
            if (currentState != null) {
                currentState.FixedTick();
            }
        }
    }
}
