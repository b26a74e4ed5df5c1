/*
 * A timed buff that restores mana on a repeating MEC coroutine rather than a PXInterval. Use
 * registers a BuffInfo with BuffManager, kills any coroutine left from an earlier use and starts
 * ManaOverTime. ManaOverTime calls Action once at once and then every interval seconds until it is
 * killed. Action adds a flat or percentage amount and shows effects when both particle and sfx are
 * set. Remove kills the coroutine held in _coroutine.
 */
using System;
using System.Collections.Generic;
using MEC;
using Dravirel.Helpers;
using Dravirel.RPG;
using UniRx.Triggers;
using UnityEngine;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "New Buff Mana Over Time", menuName = "Buffs/ManaOverTime", order = 0)]
    public class BManaOverTime : BaseBuff
    {
        public float interval = 1;
        public float duration = 10;
        public float manaAmount;
        public bool isPercentage;
        public bool reefersToTheLostMana;
        public GameObject particle;
        public AudioClip sfx;
        
        private PXInterval _interval;
        public BuffArchetype stackType;
        private CoroutineHandle _coroutine;

        public override void Use()
        {
            var buffInfo = new BuffInfo(id, stackType, Remove, duration, false)
            {
                icon = icon, translationId = translationId, defaultDescription = defaultDescription, defaultName = defaultTitle
            };
            BuffManager.Instance.AddBuff(buffInfo);
            // Killing the previous handle first stops one asset from running two loops at once
            // when it is used again before Remove.
            Timing.KillCoroutines(_coroutine);
            _coroutine = Timing.RunCoroutine(ManaOverTime(buffInfo));
        }

        private IEnumerator<float> ManaOverTime(BuffInfo info)
        {
            // The loop has no exit of its own; it ends only when Remove or a later Use kills its
            // handle.
            while (true)
            {
                Action();
                yield return Timing.WaitForSeconds(interval);
            }
        }

        public void Action()
        {
            var healAmount = this.manaAmount;
            var currentMana = Mana.Instance.Current;
            var maxMana = Mana.Instance.Max;
            var difference = maxMana - currentMana;
            
            var finalMana = healAmount;
            if (isPercentage)
            {
                if (reefersToTheLostMana)
                {
                    finalMana = healAmount * difference / 100;
                }
                else
                {
                    finalMana = healAmount * maxMana / 100;
                }
            }
            
            Mana.Instance.Add(finalMana);
            if (particle != null && sfx != null )
            {
                BuffFXer.Instance.ShowFX(particle, sfx);
            }
        }
        
        public override void Remove()
        {
            Timing.KillCoroutines(_coroutine);
        }
    }
}
