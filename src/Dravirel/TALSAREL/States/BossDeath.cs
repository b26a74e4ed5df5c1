/*
 * Handles the Death state. On entry it sets the Death animation bool and stops the boss fight
 * through BossManager. Each ProcessState call then keeps the rigidbody still.
 */
using Dravirel.Boss;

namespace Dravirel.TALSAREL.States
{
    public class BossDeath : PXState
    {
        public override TALSARELState Type => TALSARELState.Death;
        
        private bool hasPermission => _brain.CurrentState == Type;

        public override void Initialize(AIBrain brain)
        {
            base.Initialize(brain);
        }

        public void CheckDirection()
        {
        }

        public override void EnterState()
        {
            _brain._animator.SetBool("Death", true);
            BossManager.Instance.StopBossFight();
        }

        public override void ProcessState()
        {
            base.ProcessState();
            // Zeroes the full velocity, vertical included, on every call rather than only once on
            // entry.
            _brain._rb2d.velocity = UnityEngine.Vector2.zero;
        }

        public override void ExitState()
        {
        }
    }
}
