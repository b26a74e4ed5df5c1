/*
 * Raises a target's hp stat, not currentHp, while the effect lasts. Build fixes the bonus, Apply
 * adds it through Networkhp, and Remove subtracts the stored bonus. With fixedValue the bonus is
 * power alone. Otherwise it is AttributeSummer.CalcPercentage of power and hp, plus
 * AttributeSummer.Calc for the origin and this effect.
 */
using UnityEngine;

using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class FortifyHP : Effect
    {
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
                // Unlike the other Fortify effects, the percentage branch also adds the
                // origin-based Calc term; both parts are fixed at Build time.
                amountAdded = AttributeSummer.CalcPercentage(power, target.hp) + AttributeSummer.Calc(origin, this);
            }
        }

        public override void Apply()
        {
            Action(target);
        }

        public override void Remove()
        {
            // Subtracts exactly what was stored, with no Expired check. Example with fixedValue
            // and power 50: hp 200 becomes 250 on Apply and 200 on Remove.
            target.Networkhp = target.hp - (amountAdded);
        }

        /// <summary>
        /// Renew neither re-adds nor recomputes the bonus.
        /// </summary>
        public override void Renew()
        {
        }

        private void Action(Unit unit)
        {
            // Each Apply before expiry adds the bonus again, because no flag marks it as applied;
            // every Apply needs its own Remove.
            if (Expired()) return;

            if (unit != null)
            {
                target.Networkhp = target.hp + (amountAdded);
            }
        }

        public FortifyHP(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {
        }
        /// <summary>
        /// Used by EffectFactory.Create for FortifyHP templates.
        /// </summary>
        public FortifyHP(Effect effect) : base(effect)
        {
        }
    }
}
