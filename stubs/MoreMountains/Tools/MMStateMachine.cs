// Stand-in for MoreMountains.Tools: MMStateMachine, a current and a previous state of an enum, changed by the code.
using System;

namespace MoreMountains.Tools
{
    public class MMStateMachine<T> where T : struct, IComparable, IConvertible, IFormattable
    {
        public UnityEngine.GameObject Target;
        public T CurrentState { get; protected set; }
        public T PreviousState { get; protected set; }

        public MMStateMachine(UnityEngine.GameObject target) { Target = target; }

        public virtual void ChangeState(T newState)
        {
            if (newState.Equals(CurrentState)) return;
            PreviousState = CurrentState;
            CurrentState = newState;
        }

        public virtual void RestorePreviousState()
        {
            var restored = PreviousState;
            PreviousState = CurrentState;
            CurrentState = restored;
        }
    }
}
