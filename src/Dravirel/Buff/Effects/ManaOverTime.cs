/*
 * Adds current mana to the target in ticks spaced more than healFrequency seconds apart, with one
 * gate shared by Apply and every Renew. Build fixes healAmount, either power plus the origin's
 * bonus or a share of the target's mana attribute plus that bonus, and copies frequency. lastHeal
 * holds the time of the last tick. Remove does nothing, so the mana gained is kept.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    using Time = UnityEngine.Time;
    public class ManaOverTime : Effect
    {
        private float healAmount;
        /// <summary>
        /// Starts at 0, so Apply adds mana at once when Time.time is already past healFrequency.
        /// For example, frequency 2 with Apply at 10 s gives mana then, and Renew gives mana again
        /// only after 12 s.
        /// </summary>
        private float lastHeal;
        private float healFrequency;
        public ManaOverTime(Effect effect) : base(effect)
        {

        }

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);

            if (fixedValue)
            {
                healAmount = power + AttributeSummer.Calc(origin, this);
            }
            else
            {
                healAmount = AttributeSummer.CalcPercentage(power, target.mana) + AttributeSummer.Calc(origin, this);
            }

            healFrequency = frequency;
        }

        public override void Apply()
        {
            Action(target);
        }

        public override void Remove()
        {

        }

        public override void Renew()
        {
            Action(target);
        }

        private void Action(Unit unit)
        {
            if (Expired())
            {
                return;
            }

            // Apply goes through this same gate, so it adds nothing if called within healFrequency
            // seconds of game start.
            if (unit != null && lastHeal + healFrequency < Time.time)
            {
                target = unit;
                target.NetworkcurrentMana = target.currentMana + healAmount;
                // Updated only when a tick happens, so calls that fail the gate do not delay the
                // next tick.
                lastHeal = Time.time;
            }
        }

        public ManaOverTime(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
    }
}
