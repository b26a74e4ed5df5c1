/*
 * Runs a list of FXAggregable entries, each as its own coroutine. Entries marked showOnlyForCaster
 * run only when the caller says it is the caster.
 */
using DebuggingEssentials;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.DefinitiveCombat.FX
{
    public class FXAggregator : MonoBehaviour
    {
        public List<FXAggregable> FXs = new List<FXAggregable>();

        /// <summary>
        /// With isCaster true every entry runs; otherwise only entries without showOnlyForCaster
        /// run.
        /// </summary>
        public void PlayFXs(bool isCaster)
        {
            for(int i = 0; i < FXs.Count; i++)
            {
                FXAggregable fX = FXs[i];
                if (isCaster)
                {
                    StartCoroutine(RunFX(fX));
                }
                else if(!fX.showOnlyForCaster)
                {
                    StartCoroutine(RunFX(fX));
                }
            }
        }

        public void PlayFXsServer()
        {
            // isCaster is fixed at false, so the server path plays only the entries that are not
            // limited to the caster.
            bool isCaster = false;
            for (int i = 0; i < FXs.Count; i++)
            {
                FXAggregable fX = FXs[i];
                if (isCaster)
                {
                    StartCoroutine(RunFX(fX));
                }
                else if (!fX.showOnlyForCaster)
                {
                    StartCoroutine(RunFX(fX));
                }
            }
        }

        public IEnumerator RunFX(FXAggregable aggregable)
        {
            // Each coroutine starts at the moment of the call, so the delays overlap. Entries with
            // delays of 0.2 s and 0.5 s fire at those times, not at 0.2 s and 0.7 s.
            yield return new WaitForSeconds(aggregable.delay);
            aggregable.FX.Invoke(aggregable.OnFX);
        }
    }
}
