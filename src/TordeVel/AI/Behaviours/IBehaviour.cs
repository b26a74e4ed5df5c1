/*
 * Base contract for swappable AI behaviours: an Id, Enter with optional data, per-frame Execute
 * and FixedExecute, Exit, and CanChange, which allows switching by default.
 */
using UnityEngine;

namespace TordeVel.AI.Behaviours
{
    public abstract class IBehaviour : MonoBehaviour
    {
        public abstract string Id { get; }

        public abstract void Enter(object data = null);
        public abstract void Execute();
        public abstract void FixedExecute();
        public abstract void Exit();
        public virtual bool CanChange()
        {
            return true;
        }
    }
}
