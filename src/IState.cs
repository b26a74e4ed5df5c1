/// <summary>
/// A state of the StateMachine: Enter on entry, Execute each Update, FixedExecute each
/// FixedUpdate, Exit on leaving.
/// </summary>
public interface IState
{
    void Enter();
    void Execute();
    void FixedExecute();
    void Exit();
}
