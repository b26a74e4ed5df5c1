/*
 * Handles the TakingDamage state. It toggles the Damage animation bool and raises OnEnterDamage
 * and OnExitDamage after doing so, letting other components react to entering and leaving the
 * state.
 */
namespace Dravirel.TALSAREL.States
{
    public delegate void AIDamageStateEvent();

    public class DamageState : PXState
    {
        public event AIDamageStateEvent OnEnterDamage;
        public event AIDamageStateEvent OnExitDamage;
        
        public override TALSARELState Type => TALSARELState.TakingDamage;

        public override void EnterState()
        {
            _brain._animator.SetBool("Damage", true);
            OnEnterDamage?.Invoke();
        }

        public override void ExitState()
        {
            _brain._animator.SetBool("Damage", false);
            OnExitDamage?.Invoke();
        }
    }
}
