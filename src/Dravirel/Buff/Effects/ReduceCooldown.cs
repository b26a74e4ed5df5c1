/*
 * Raises the target's cooldownRate by an amount fixed at Build and subtracts it again in Remove.
 * Renew does nothing, so the change is made once, at Apply. With fixedValue the amount is power.
 * Otherwise AttributeSummer.CalcPercentage derives it from power and the cooldownRate at Build,
 * with no origin bonus.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class ReduceCooldown : Effect
    {
        /// <summary>
        /// Kept so that Remove undoes exactly what Action added. For example, a rate of 1.0 with
        /// amount 0.2 becomes 1.2, then returns to 1.0.
        /// </summary>
        private float amountReduced;
        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);

            if (fixedValue)
            {
                amountReduced = power;
            }
            else
            {
                amountReduced = AttributeSummer.CalcPercentage(power, target.cooldownRate);
            }
        }

        public override void Apply()
        {
            Action(target);
        }

        public override void Remove()
        {
            target.NetworkcooldownRate = target.cooldownRate - amountReduced;
        }

        public override void Renew()
        {

        }

        private void Action(Unit unit)
        {
            if (Expired())
            {
                return;
            }

            if (unit != null)
            {
                // Adds here and subtracts in Remove; IncreaseCooldown does the mirror of this.
                target.NetworkcooldownRate = target.cooldownRate + amountReduced;
            }
        }

        public ReduceCooldown(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
        public ReduceCooldown(Effect effect) : base(effect)
        {

        }
    }
}
