/*
 * A buff asset that registers itself with BuffManager and then heals the player on a repeating
 * PXInterval timer. Use builds a BuffInfo with the buff's id, stack type, duration and Remove as
 * its callback. It then starts an interval, hands it to that BuffInfo and subscribes Action to its
 * ticks. Each tick, Action heals a flat or percentage amount and shows effects when both particle
 * and sfx are set. Remove stops the interval in _interval, so it needs Use to have run first.
 */
using System;
using Dravirel.Helpers;
using Dravirel.RPG;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "new Heal Over Time", menuName = "Buffs/HealOverTime", order = 0)]
    public class BHealOverTime : BaseBuff
    {
        public float interval = 1;
        public float duration = 10;
        public float healAmount;
        public bool isPercentage;
        public bool reefersToTheLostHp;
        public GameObject particle;
        public AudioClip sfx;

        private PXInterval _interval;
        public BuffArchetype stackType;

        public override void Use()
        {
            var buffInfo = new BuffInfo(id, stackType, Remove, duration, false)
            {
                icon = icon, translationId = translationId, defaultDescription = defaultDescription, defaultName = defaultTitle
            };
            BuffManager.Instance.AddBuff(buffInfo);
            _interval = new PXInterval(interval);
            _interval.StartInterval();
            buffInfo.interval = _interval;
            _interval.OnInterval += Action;
        }

        public void Action()
        {
            var healAmount = this.healAmount;
            var currentHp = Health.Instance.Current;
            var maxHp = Health.Instance.Max;
            var difference = maxHp - currentHp;
            
            var finalHeal = healAmount;
            // With healAmount 10 at 60 of 100 HP, lost-HP mode heals 10*40/100 = 4, max-HP mode
            // heals 10*100/100 = 10, and without isPercentage 10 is added as is.
            if (isPercentage)
            {
                if (reefersToTheLostHp)
                {
                    finalHeal = healAmount * difference / 100;
                }
                else
                {
                    finalHeal = healAmount * maxHp / 100;
                }
            }
            Health.Instance.Add(finalHeal);
            if (particle != null && sfx != null )
            {
                BuffFXer.Instance.ShowFX(particle, sfx);
            }
        }
        
        public override void Remove()
        {
            _interval.StopInterval();
        }
    }
}
