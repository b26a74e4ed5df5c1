/*
 * Exposes one UnityEvent for each combat moment (each ground and air combo, stopping, dashing and
 * landing) and one private method per event that only raises it. What plays is set up on the
 * events in the Inspector; the methods hold no state and can be called in any order.
 */
using Dravirel.DayCycle;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Combat
{
    [System.Serializable]
    public class OnCombatFx : UnityEvent
    { }

    public class PlayerCombatSFX : MonoBehaviour
    {
        public OnCombatFx OnCombo1;
        public OnCombatFx OnCombo2;
        public OnCombatFx OnCombo3;
        public OnCombatFx OnAirCombo1;
        public OnCombatFx OnAirCombo2;
        public OnCombatFx OnStop;
        public OnCombatFx OnDash;
        public OnCombatFx OnLanding;

        private void PlayCombo1SFX()
        {
            OnCombo1.Invoke();
        }

        private void PlayCombo2SFX()
        {
            OnCombo2.Invoke();
        }

        private void PlayCombo3SFX()
        {
            OnCombo3.Invoke();
        }

        private void PlayAirCombo1SFX()
        {
            OnAirCombo1.Invoke();
        }

        private void PlayAirCombo2SFX()
        {
            OnAirCombo2.Invoke();
        }

        private void PlayStopSFX()
        {
            OnStop.Invoke();
        }

        private void OnDashSFX()
        {
            OnDash.Invoke();
        }

        private void OnLandingSFX()
        {
            OnLanding.Invoke();
        }
    }
}
