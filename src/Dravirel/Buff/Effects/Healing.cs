/*
 * Restores a one-time amount of current hp to the target during Apply. Build fixes healAmount from
 * power and the origin's attribute bonus, either flat or scaled from the target's hp. Remove and
 * Renew leave hp alone, so the heal is kept after the effect ends.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class Healing : Effect
    {
        private float healAmount;
        private float lastHeal;
        public Healing(Effect effect) : base(effect)
        {

        }

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);

            // When fixedValue is false the amount scales from the target's maximum hp; when it is
            // true, power is used as a flat value. Both add the origin's attribute bonus.
            if (!fixedValue)
            {
                healAmount = AttributeSummer.CalcPercentage(power, target.hp) + AttributeSummer.Calc(origin, this);
            }
            else
            {
                healAmount = power + AttributeSummer.Calc(origin, this);
            }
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
            // An expired effect heals nothing, even on its first Apply.
            if (Expired())
            {
                return;
            }

            if (unit != null)
            {
                // Points target at the unit passed in, which from Apply is target itself.
                target = unit;
                // healAmount was fixed at Build, so changes to the target's hp after Build do not
                // change this heal.
                target.NetworkcurrentHp = target.currentHp + healAmount;
            }
        }

        public Healing(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
    }
}
