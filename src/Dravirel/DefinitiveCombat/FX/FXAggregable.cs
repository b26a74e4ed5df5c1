/*
 * One configurable effect entry: a delay, an event to raise, and a flag limiting it to the caster.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.DefinitiveCombat.FX
{
    [Serializable]
    public class FXAggregable
    {
        public float delay;
        public UnityEvent OnFX;
        public bool showOnlyForCaster = false;
        /// <summary>
        /// The default action raises whatever event it is handed, and FXAggregator.RunFX passes
        /// this entry's own OnFX.
        /// </summary>
        public FXAction FX = new FXAction(OnFX =>
        {
            OnFX?.Invoke();
        });
    }
}
