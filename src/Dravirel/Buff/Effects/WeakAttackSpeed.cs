/*
 * Debuff effect that lowers the target's attackSpeed by an amount fixed in Build. That amount is
 * the raw power when fixedValue is set, otherwise AttributeSummer.CalcPercentage of power and the
 * target's attackSpeed at build time. Apply subtracts the amount through NetworkattackSpeed unless
 * the effect has expired, and Remove adds the same amount back. Build must run before Apply for
 * the amount to be set.
 */
using System;
using UnityEngine;
using Dravirel;
using Dravirel.Combat;
using Object = UnityEngine.Object;


namespace Dravirel.Buff.Effects
{
    public class WeakAttackSpeed : Effect
    {
        /// <summary>
        /// Snapshot taken in Build and reused by every Apply and by Remove; later attackSpeed
        /// changes do not alter it. It stays 0 until Build runs.
        /// </summary>
        private float amountReduced;

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);

            if(fixedValue)
            {
                amountReduced = power;
            }
            else
            {
                amountReduced = AttributeSummer.CalcPercentage(power, target.attackSpeed);
            }
        }
        public override void Apply()
        {
            this.Action(target);
        }

        public override void Remove()
        {
            // Adds the stored amount to the current value. For example, with power 0.2 fixed and
            // attackSpeed 0.8 after Apply, it becomes 1.0.
            target.NetworkattackSpeed = target.attackSpeed + amountReduced;
        }

        public override void Renew()
        {
        }

        private void Action(Unit unit)
        {
            // An expired effect leaves attackSpeed untouched. Each non-expired call subtracts the
            // amount again. For example, with power 0.2 fixed, 1.0 becomes 0.8.
            if (this.Expired())
                return;

            if(unit != null)
            {
                target.NetworkattackSpeed = target.attackSpeed - amountReduced;
            }
            
        }

        /// <summary>
        /// Passes every parameter straight to Effect. Of these, this class itself reads only
        /// target, power and fixedValue.
        /// </summary>
        public WeakAttackSpeed(
            EffectType type,
            Unit origin,
            Unit target,
            float duration,
            float power,
            float frequency,
            Element element,
            float atkPercentage,
            float matkPercentage,
            float hpPercentage,
            float manaPercentage,
            float armorPercentage,
            float mArmorPercentage,
            float atkSpeedPercentage,
            float cdrPercentage,
            float moveSpeedPercentage,
            float criticalPercentage,
            float fishingPowerPercentage,
            float gatheringPowerPercentage,
            bool fixedValue)
            : base(
                  type,
                  origin,
                  target,
                  duration,
                  power,
                  frequency,
                  element,
                  atkPercentage,
                  matkPercentage,
                  hpPercentage,
                  manaPercentage,
                  armorPercentage,
                  mArmorPercentage,
                  atkSpeedPercentage,
                  cdrPercentage,
                  moveSpeedPercentage,
                  criticalPercentage,
                  fishingPowerPercentage,
                  gatheringPowerPercentage,
                  fixedValue)
        {
        }
        /// <summary>
        /// Builds from an existing Effect through the base constructor; Build must still be called
        /// before the amount is known.
        /// </summary>
        public WeakAttackSpeed(Effect effect) : base(effect)
        {
        }
    }
}
