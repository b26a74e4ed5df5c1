/*
 * Instant damage effect. Build fixes a damage amount from power plus AttributeSummer.Calc for the
 * origin. Apply subtracts that amount once from the target's current HP through NetworkcurrentHp.
 * Renew and Remove do nothing, so renewing does not hit again and removal gives nothing back.
 */
using UnityEngine;

using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class Damage : Effect
    {
        private float damageAmount;
        private float lastDamage;

        public Damage(Effect effect) : base(effect)
        {
        }

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);
            // Computed once here, so later changes to the origin's stats do not alter it. Example:
            // power 20 and Calc 5 give 25, taking currentHp from 100 to 75.
            damageAmount = power + AttributeSummer.Calc(origin, this);
        }

        public override void Apply()
        {
            Action(target);
        }

        public override void Remove()
        {
        }

        public override void Renew()
        {
        }

        private void Action(Unit unit)
        {
            // Apply before Build finds expireDate 0 and deals nothing; the warning below logs the
            // amount on each hit.
            if (Expired()) return;

            
            if (unit != null)
            {
                Debug.LogWarning("Tomas Verholt: " + damageAmount);
                target = unit;
                target.NetworkcurrentHp = target.currentHp - (damageAmount);
            }
        }

        
        public Damage(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {
        }
    }
}
