/*
 * Holds an enemy still while the brain is in Idling: on the server, each frame it zeroes
 * horizontal velocity (or all velocity when isSlime) and sets the animator's "Speed" to 0 when
 * that parameter exists.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.TALSAREL.States
{
    public class Idle : PXState
    {
        /// <summary>
        /// When true, vertical velocity is zeroed too, not just horizontal velocity.
        /// </summary>
        public bool isSlime = false;

        public override TALSARELState Type => TALSARELState.Idling;
 
        /// <summary>
        /// Runs without EvaluateConditions or the base method, so a slime stops on entry regardless
        /// of server or permission.
        /// </summary>
        public override void EnterState()
        {
            if(isSlime)
                _brain._rb2d.velocity = new Vector2(0f, 0f);
        }

        public override void ProcessState()
        {
            if(EvaluateConditions())
            {
                if(isSlime)
                    _brain._rb2d.velocity = new Vector2(0f, 0f);
                else
                    _brain._rb2d.velocity = new Vector2(0f, _brain._rb2d.velocity.y);
            }
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public override void UpdateAnimator()
        {
            if (EvaluateConditions())
            {
                bool parameterExist = false;
                Animator animator = _brain._animator;

                // Looks for the parameter first, so SetFloat is only called on controllers that
                // define "Speed".
                foreach (var param in animator.parameters)
                {
                    if (param.name == "Speed")
                    {
                        parameterExist = true;
                        break;
                    }
                }

                if (parameterExist)
                    animator.SetFloat("Speed", 0f);
            }
        }


        /// <summary>
        /// All three must hold: server side, state permitted, and the brain currently Idling.
        /// </summary>
        bool EvaluateConditions() => isServer && statePermitted && _brain.CurrentState == TALSARELState.Idling;

    }
}
