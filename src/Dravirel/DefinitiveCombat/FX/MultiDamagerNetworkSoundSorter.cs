/*
 * Plays a hit sound when any of the listed damagers reports damage. The sound plays first on the
 * client that has authority, which can then relay its choice through the server to the other
 * clients. Only the index into sounds travels over the network, so every client must hold the same
 * clips in the same order.
 */
using Mirror;
using Dravirel.DefinitiveCombat.Misc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.DefinitiveCombat.FX
{
    public class MultiDamagerNetworkSoundSorter : NetworkBehaviour
    {
        public List<NetworkDamager> damagers = new List<NetworkDamager>();
        public List<AudioClip> sounds = new List<AudioClip>();
        public AudioSource source;
        public bool syncOverNetwork;
        public bool random;

        public float delay;

        private void Start()
        {
            if (this.hasAuthority)
            {
                // Only the authority client subscribes, so damage seen on other clients never
                // starts a sound here.
                damagers.ForEach(d =>
                {
                    d.onDamage += PlayFX;
                });
            }
        }

        public void PlayFX()
        {
            if(delay < 0.005f)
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
            // The integer overload of Random.Range excludes its maximum, so with three clips the
            // index is 0, 1 or 2. With random off, the first clip always plays.
            int index = (random) ? UnityEngine.Random.Range(0, sounds.Count) : 0;
            source.clip = sounds[index];
            source.Play();

            if (syncOverNetwork)
            {
                // Sends the chosen index, so other clients play the same clip rather than picking
                // their own random one.
                CmdRequestFX(index);
            }
        }

        [Command]
        public void CmdRequestFX(int index)
        {
            RpcFx(index);
        }

        [ClientRpc]
        public void RpcFx(int index)
        {
            // The authority client already played the sound locally in FX, so it skips the copy
            // coming back from the server.
            if (this.hasAuthority) return;

            source.clip = sounds[index];
            source.Play();
        }
    }
}
