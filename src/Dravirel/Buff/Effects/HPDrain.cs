/*
 * Deals a one-time hp loss to the target and heals the origin by a share of that loss, both during
 * Apply. Build fixes damageAmount as flat power or a share of the target's hp, plus the origin's
 * attribute bonus. It then derives healAmount from that through drainRate. Remove and Renew do
 * nothing, so the hp moved is kept.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class HPDrain : Effect
    {
        private float damageAmount;
        private float healAmount;
        private float lastHeal;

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

            // The heal is taken from the final damageAmount, bonus included, so it grows with both
            // power and the origin's attributes.
            healAmount = AttributeSummer.CalcPercentage(drainRate, damageAmount);
        }

        public override void Apply()
        {
            // Damage runs before the heal, and each checks Expired on its own.
            Action(target);

            OriginAction(origin);
        }
        public override void Remove()
        {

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
                // Points target at the unit passed in, which from Apply is target itself.
                target = unit;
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
                // Writes to the origin field; the parameter is used only for the null check.
                origin.NetworkcurrentHp = origin.currentHp + healAmount;
            }
        }

        public HPDrain(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
        public HPDrain(Effect effect) : base(effect)
        {

        }
    }
}
