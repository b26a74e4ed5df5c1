/*
 * Raises a target's physical attack while the effect lasts. Build fixes the bonus, Apply adds it
 * through NetworkphysicAttack, and Remove takes the same stored bonus back off. With fixedValue
 * the bonus equals power; otherwise it comes from AttributeSummer.CalcPercentage of power and the
 * current physicAttack.
 */
using UnityEngine;

using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class FortifyAttack : Effect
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
                // Uses physicAttack as it stands at Build time; later changes to it leave the
                // bonus unchanged.
                amountAdded = AttributeSummer.CalcPercentage(power, target.physicAttack);
            }
        }

        public override void Apply()
        {
            Action(target);
        }

        public override void Remove()
        {
            // Always subtracts the stored bonus, even after expiry. Example with fixedValue and
            // power 15: physicAttack 40 goes to 55 on Apply and back to 40 on Remove.
            target.NetworkphysicAttack = target.physicAttack - (amountAdded);
        }

        /// <summary>
        /// No reapply and no recalculation on renew.
        /// </summary>
        public override void Renew()
        {
        }

        private void Action(Unit unit)
        {
            // There is no applied flag, so calling Apply twice before expiry adds the bonus twice
            // and needs two Removes to undo.
            if (Expired()) return;

            if (unit != null)
            {
                target.NetworkphysicAttack = target.physicAttack + (amountAdded);
            }
        }

        public FortifyAttack(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {
        }
        /// <summary>
        /// Used by EffectFactory.Create for FortifyAttack templates.
        /// </summary>
        public FortifyAttack(Effect effect) : base(effect)
        {
        }
    }
}
