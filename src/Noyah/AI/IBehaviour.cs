/*
 * State contract: Enter, per-frame Execute, per-physics-step FixedExecute, then Exit.
 */
namespace Noyah.AI
{
    public interface IBehaviour
    {
        void Enter();

        void Execute();

        void FixedExecute();

        void Exit();
    }
}
