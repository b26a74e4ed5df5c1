/*
 * IBehaviour whose methods are all empty, so the state machine's calls to it have no effect.
 */
using UnityEngine;

namespace Noyah.AI
{
    public class FleeBehaviour : IBehaviour
    {
        public void Enter()
        {
        }

        public void Execute()
        {
        }

        public void Exit()
        {
        }

        public void FixedExecute()
        {
        }
    }
}
