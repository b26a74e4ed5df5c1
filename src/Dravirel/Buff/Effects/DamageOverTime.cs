/*
 * Repeating damage effect. Build fixes the per-tick amount from power plus AttributeSummer.Calc
 * and copies frequency as the minimum gap between ticks. Apply and Renew both run the same
 * throttled Action, so whoever calls them repeatedly drives the ticks. A call that comes too soon
 * or after expiry does nothing, and Remove restores no HP.
 */
using UnityEngine;

using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    using Time = UnityEngine.Time;
    public class DamageOverTime : Effect
    {
        private float damageAmount;
        private float lastDamage;
        private float damageFrequency;

        public DamageOverTime(Effect effect) : base(effect)
        {
        }

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);
            damageAmount = power + AttributeSummer.Calc(origin, this);
            // Copied at Build, so changing frequency afterwards leaves the tick interval as it
            // was.
            damageFrequency = frequency;
        }

        public override void Apply()
        {
            Action(target);
        }

        public override void Remove()
        {
        }

        /// <summary>
        /// Each call deals at most one tick, and only when the interval since the last tick has
        /// passed.
        /// </summary>
        public override void Renew()
        {
            Action(target);
        }

        private void Action(Unit unit)
        {
            if (Expired()) return;

            if (unit != null)
            {
                // lastDamage starts at zero, so the first tick comes once Time.time passes
                // frequency. Example: with frequency 2 and a tick at 10, the next tick needs a
                // time strictly after 12.
                if (lastDamage + damageFrequency < Time.time)
                {
                    target = unit;
                    // Every tick subtracts the same amount: damageAmount 10 over three ticks takes
                    // currentHp from 100 to 70.
                    target.NetworkcurrentHp = target.currentHp - (damageAmount);
                    lastDamage = Time.time;
                }
            }
        }

        
        public DamageOverTime(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {
        }
    }
}
