/*
 * Raises a unit's mana attribute by an amount fixed in Build and takes that same amount back in
 * Remove, so Build has to run before Apply and Remove. With fixedValue the raise is power alone.
 * Otherwise AttributeSummer works it out from power and the target's mana, plus the origin's
 * bonus. Renew is empty, so the raise happens only once, at Apply.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class FortifyMana : Effect
    {
        /// <summary>
        /// Stored so that Remove subtracts exactly what Apply added, even if mana changed in
        /// between. For example, mana 100 with amountAdded 20 becomes 120, then returns to 100.
        /// </summary>
        private float amountAdded;
        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);

            if (fixedValue)
            {
                amountAdded = power;
            }
            else
            {
                amountAdded = AttributeSummer.CalcPercentage(power, target.mana) + AttributeSummer.Calc(origin, this);
            }
        }

        public override void Apply()
        {
            Action(target);
        }
        
        public override void Remove()
        {
            target.Networkmana = target.mana - amountAdded;
        }

        public override void Renew()
        {

        }

        private void Action(Unit unit)
        {
            // Once the effect has expired, Apply leaves mana as it is.
            if (Expired())
            {
                return;
            }

            if (unit != null)
            {
                target.Networkmana = target.mana + amountAdded;
            }
        }

        public FortifyMana(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
        public FortifyMana(Effect effect) : base(effect)
        {

        }
    }
}
