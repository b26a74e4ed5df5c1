/*
 * Heals the target's current hp in ticks spaced more than healFrequency seconds apart, with one
 * gate shared by Apply and every Renew. Build fixes healAmount and copies frequency. lastHeal,
 * which starts at 0, holds the time of the last tick. Remove does nothing, so healed hp is kept.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    using Time = UnityEngine.Time;
    public class HealingOverTime : Effect
    {
        private float healAmount;
        /// <summary>
        /// Starts at 0, so Apply heals at once when Time.time is already past healFrequency. For
        /// example, frequency 2 with Apply at 10 s heals then, and Renew heals again only after 12
        /// s.
        /// </summary>
        private float lastHeal;
        private float healFrequency;
        public HealingOverTime(Effect effect) : base(effect)
        {

        }

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);

            if (!fixedValue)
            {
                // As in Healing, false means the amount scales from the target's maximum hp and
                // true means a flat power.
                healAmount = AttributeSummer.CalcPercentage(power, target.hp) + AttributeSummer.Calc(origin, this);
            }
            else
            {
                healAmount = power + AttributeSummer.Calc(origin, this);
            }

            healFrequency = frequency;
        }

        public override void Apply()
        {
            // Apply goes through the same frequency gate as Renew, so it heals nothing if called
            // within healFrequency seconds of game start.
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

            if (unit != null && lastHeal + healFrequency < Time.time)
            {
                target = unit;
                target.NetworkcurrentHp = target.currentHp + healAmount;
                // Updated only when a tick happens, so calls that fail the gate do not push the
                // next tick back.
                lastHeal = Time.time;
            }
        }

        public HealingOverTime(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
    }
}
