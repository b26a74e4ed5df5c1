/*
 * Holds the local player's immune flag, set by timed SetImmune, by "RequestImmunity" messages or
 * by BecomeImmune and EndImmunity. The authority instance sends the flag every 0.1 s through a
 * Command and ClientRpc into nImmune on all copies, which other clients read when deciding whether
 * a hit lands.
 */
using System.Collections;
using com.ootii.Messages;
using Mirror;
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG
{
    public class Immunity : NetworkBehaviour
    {

        public static Immunity Instance;
        public bool immune;
        public bool nImmune;
        private Coroutine timedEnd;

        private void Start()
        {
            if (!hasAuthority)
            {
                return;
            }
            Instance = this;
            MessageDispatcher.AddListener("RequestImmunity", RequestImmunity);
            // Resends the flag every 0.1 s so nImmune on remote copies lags by at most about that
            // interval plus network delay.
            InvokeRepeating("Sync", 0.1f, 0.1f);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("RequestImmunity", RequestImmunity);
        }

        public void Sync()
        {
            CmdSyncImmunity(immune);
        }

        [Command]
        public void CmdSyncImmunity(bool isImmune)
        {
            RpcSyncImmunity(isImmune);
        }
        
        [ClientRpc]
        public void RpcSyncImmunity(bool isImmune)
        {
            nImmune = isImmune;
        }

        public void SetImmune(float time)
        {
            immune = true;
            // This coroutine is not stored in timedEnd, so EndImmunity cannot stop it; it forces
            // immune back on every frame until its timer expires.
            StartCoroutine(ImmunityMamatex(time));
        }

        public IEnumerator ImmunityMamatex(float time)
        {
            PXTimer _timer = new PXTimer();
            _timer.StartTimer(time);
            while (_timer.Waiting)
            {
                immune = true;
                yield return null;
            }

            immune = false;
        }

        public void RequestImmunity(IMessage message)
        {
            BecomeImmune();
            // The message data must be a float delay; immunity starts at once and ends after that
            // delay.
            EndImmunity((float)message.Data);
        }

        public void BecomeImmune()
        {
            if (!hasAuthority)
            {
                return;
            }
            
            // Stops a pending timed end so it cannot clear the new immunity.
            if (timedEnd != null) StopCoroutine(timedEnd);
            immune = true;
        }

        public void EndImmunity(float delay = 0f)
        {
            if (!hasAuthority)
            {
                return;
            }
            
            if (timedEnd != null) StopCoroutine(timedEnd);
            // A zero delay ends immunity at once instead of starting a coroutine.
            if (delay == 0f)
            {
                immune = false;
                return;
            }

            timedEnd = StartCoroutine(TimedEndImmunity(delay));
        }
        
        public IEnumerator TimedEndImmunity(float delay)
        {
            yield return new WaitForSeconds(delay);
            immune = false;
        }
    }
}
