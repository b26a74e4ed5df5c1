/*
 * Lowers the target's moveSpeed by an amount fixed at Build and adds that amount back in Remove.
 * Renew does nothing, so the slow is applied once, at Apply. With fixedValue the amount is power.
 * Otherwise AttributeSummer.CalcPercentage derives it from power and the moveSpeed at Build.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class Slow : Effect
    {
        /// <summary>
        /// Stored so that Remove restores exactly what Action took, even if moveSpeed changed
        /// meanwhile. For example, speed 5 with amount 1 becomes 4, then returns to 5.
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
                amountReduced = AttributeSummer.CalcPercentage(power, target.moveSpeed);
            }
        }

        public override void Apply()
        {
            Action(target);
        }

        public override void Remove()
        {
            target.NetworkmoveSpeed = target.moveSpeed + amountReduced;
        }

        public override void Renew()
        {
            
        }

        private void Action(Unit unit)
        {
            // An expired effect leaves moveSpeed unchanged at Apply.
            if (Expired())
            {
                return;
            }

            if (unit != null)
            {
                target.NetworkmoveSpeed = target.moveSpeed - amountReduced;
            }
        }

        public Slow(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
        public Slow(Effect effect) : base(effect)
        {

        }
    }
}
