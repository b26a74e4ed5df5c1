/*
 * Drains hp from the target to the origin in repeated ticks: one at Apply, then one on each Renew
 * call made more than damageFrequency seconds after the last tick. Build fixes damageAmount (flat
 * power or scaled from target hp, plus the origin's bonus). It also fixes healAmount as the
 * drainRate share of it and copies frequency. lastHeal carries the time of the last tick from
 * Apply into Renew. Remove does nothing, so hp already moved stays moved.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    using Time = UnityEngine.Time;
    public class HPDrainOverTime : Effect
    {
        private float damageAmount;
        private float healAmount;
        private float lastHeal;
        private float damageFrequency;

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);

            if (fixedValue)
            {
                damageAmount = power + AttributeSummer.Calc(origin, this);
            }
            else
            {
                damageAmount = AttributeSummer.CalcPercentage(power, target.hp) + AttributeSummer.Calc(origin, this);
            }

            healAmount = AttributeSummer.CalcPercentage(drainRate, damageAmount);
            // Copied at Build, so a later change to frequency does not alter the tick spacing.
            damageFrequency = frequency;
        }
        public override void Apply()
        {
            Action(target);

            OriginAction(origin);
            // Set even when both actions returned early on expiry, which still moves the next
            // Renew tick back.
            lastHeal = Time.time;
        }
        public override void Remove()
        {

        }
        public override void Renew()
        {
            // Strict comparison with lastHeal set in Apply: the first tick fires only once
            // damageFrequency seconds have passed since Apply, e.g. frequency 2 means the first
            // tick is 2 s after Apply.
            if (lastHeal + damageFrequency < Time.time)
            {
                Action(target);
                OriginAction(origin);
                // Stamping the current time, rather than adding the period, lets the gap stretch
                // when Renew comes late. With frequency 2 and a tick found at 12.3 s, the next one
                // waits until after 14.3 s.
                lastHeal = Time.time;
            }
        }

        private void Action(Unit unit)
        {
            if (Expired())
            {
                return;
            }

            if (unit != null)
            {
                // Each tick removes the amount fixed at Build, not one re-scaled from the target's
                // hp at that moment.
                target.NetworkcurrentHp = target.currentHp - damageAmount;
            }
        }

        private void OriginAction(Unit unit)
        {
            if (Expired())
            {
                return;
            }

            if (unit != null)
            {
                // The origin gains the same constant healAmount on every tick.
                origin.NetworkcurrentHp = origin.currentHp + healAmount;
            }
        }

        public HPDrainOverTime(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
        public HPDrainOverTime(Effect effect) : base(effect)
        {

        }
    }
}
