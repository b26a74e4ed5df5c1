/*
 * Plays a set of effect events whenever the NetworkDamager on the same GameObject reports damage.
 * The effects can be delayed by a fixed number of seconds.
 */
using Dravirel.DefinitiveCombat.Misc;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.DefinitiveCombat.FX
{
    public class DamagerFX : MonoBehaviour
    {
        public UnityEvent FXEvents;

        private NetworkDamager _networkDamager;

        public float delay;

        private void Start()
        {
            _networkDamager = GetComponent<NetworkDamager>();
            // Requires a NetworkDamager on the same GameObject; GetComponent finds only that one.
            _networkDamager.onDamage += PlayFX;
        }

        public void PlayFX()
        {
            // Delays below 0.005 s run the effects in the same call, and longer delays go through
            // MonoBehaviour.Invoke using the method name.
            if (delay < 0.005f)
            {
                FX();
            }
            else
            {
                Invoke(nameof(FX), delay);
            }
        }

        public void FX()
        {
            FXEvents?.Invoke();
        }
    }

}
