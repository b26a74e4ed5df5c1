/*
 * A timed buff that sets Stats.immuneToLava while it is active. Use registers a BuffInfo, sets the
 * flag and starts an MEC coroutine, RemoveBuff, that waits duration seconds and then calls Remove.
 * A repeat use kills the previous wait first, so the countdown restarts from the full duration.
 * Remove clears the flag and kills the coroutine handle.
 */
using System.Collections.Generic;
using MEC;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "new Trap Immunity", menuName = "Buffs/TrapImmunity", order = 0)]
    public class BTrapImmunity : BaseBuff
    {
        public float duration = 10f;
        public GameObject particle;
        public AudioClip sfx;

        private Helpers.PXInterval _interval;
        public BuffArchetype stackType;
        
        private CoroutineHandle _coroutineHandle;

        public override void Use()
        {
            var buffInfo = new BuffInfo(id, stackType, Remove, duration, false)
            {
                icon = icon, translationId = translationId, defaultDescription = defaultDescription, defaultName = defaultTitle
            };
            BuffManager.Instance.AddBuff(buffInfo);
            Timing.KillCoroutines(_coroutineHandle);
            _coroutineHandle = Timing.RunCoroutine(RemoveBuff());
            Stats.Instance.immuneToLava = true;
            if (particle != null && sfx != null )
            {
                BuffFXer.Instance.ShowFX(particle, sfx);
            }
        }

        public IEnumerator<float> RemoveBuff()
        {
            yield return Timing.WaitForSeconds(duration);
            // Remove then kills the handle of this same coroutine, after the flag has already been
            // cleared.
            Remove();
        }

        public override void Remove()
        {
            Stats.Instance.immuneToLava = false;
            Timing.KillCoroutines(_coroutineHandle);
        }
    }
}
