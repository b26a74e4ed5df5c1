/*
 * Takes a one-time amount of current mana from the target and gives the origin a share of it, both
 * during Apply. Build fixes damageAmount as flat power or a share of the target's mana attribute,
 * plus the origin's attribute bonus. It then derives healAmount from that through drainRate.
 * Remove and Renew do nothing, so the mana moved is kept.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class ManaDrain : Effect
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
                damageAmount = AttributeSummer.CalcPercentage(power, target.mana) + AttributeSummer.Calc(origin, this);
            }

            // The origin's gain is taken from the final damageAmount, bonus included, so it grows
            // with both power and the origin's attributes.
            healAmount = AttributeSummer.CalcPercentage(drainRate, damageAmount);
        }

        public override void Apply()
        {
            // The target loses mana before the origin gains it, and each step checks Expired on
            // its own.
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
                target.NetworkcurrentMana = target.currentMana - damageAmount;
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
                origin.NetworkcurrentMana = origin.currentMana + healAmount;
            }
        }

        public ManaDrain(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
        public ManaDrain(Effect effect) : base(effect)
        {

        }
    }
}
