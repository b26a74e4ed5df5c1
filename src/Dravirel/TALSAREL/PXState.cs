/*
 * Base component for the brain's states. Initialize subscribes to the brain's enter and exit
 * events. Each state reacts only when the reported state equals its Type, first calling its
 * EnterState or ExitState override and then raising its matching event. The per-frame hooks are
 * empty virtuals for subclasses to fill.
 */
using UnityEngine;

namespace Dravirel.TALSAREL
{
    public delegate void StateEventHandler();
    
    public class PXState : MonoBehaviour
    {
        /// <summary>
        /// Has no initializer, so unless a subclass overrides it this returns the default
        /// TALSARELState value.
        /// </summary>
        public virtual TALSARELState Type { get; }
        public event StateEventHandler OnStartAction;
        public event StateEventHandler OnEndAction;
        public event StateEventHandler OnStateEnter;
        public event StateEventHandler OnStateExit;
        
        public virtual void Initialize(AIBrain brain)
        {
            // Initialize is the only code here that sets isServer, so the guards in the two
            // handlers pass for any initialized state.
            isServer = true;
            _brain = brain;
            _brain.OnEnterState += OnEnterState;
            _brain.OnExitState += OnExitState;
        }

        public virtual void ProcessState()
        {

        }

        public virtual void FixedProcessState()
        {

        }
        
        public virtual void LateProcessState()
        {

        }

        public virtual void UpdateAnimator()
        {
            
        }

        public void OnEnterState(TALSARELState state, AIBrain brain)
        {
            if (!isServer) return;
            // Every subscribed state hears every transition, and this check filters by Type. Two
            // states sharing a Type both react, as Fighter_Attacking and Fly_Attacking do for
            // Attacking.
            if (state == Type)
            {
                EnterState();
                OnStateEnter?.Invoke();
            }
        }
        
        public void OnExitState(TALSARELState state, AIBrain brain)
        {
            if (!isServer) return;
            if (state == Type)
            {
                ExitState();
                OnStateExit?.Invoke();
            }
        }

        public virtual void EnterState()
        {
        
        }

        public virtual void ExitState()
        {

        }

        protected AIBrain _brain;

        public bool statePermitted = true;

        [HideInInspector]
        public bool isServer;
    }
}
