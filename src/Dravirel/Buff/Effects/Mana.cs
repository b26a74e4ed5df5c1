/*
 * Adds a one-time amount to the target's current mana during Apply. Build fixes healAmount either
 * as power plus the origin's attribute bonus, or as a share of the target's mana attribute plus
 * that bonus. Remove and Renew change nothing, so the mana stays after the effect ends.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    public class Mana : Effect
    {
        private float healAmount;
        private float lastHeal;
        public Mana(Effect effect) : base(effect)
        {

        }

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);

            if (fixedValue)
            {
                healAmount = power + AttributeSummer.Calc(origin, this);
            }
            else
            {
                // Scales from target.mana, the attribute that FortifyMana raises, while the result
                // is added to currentMana.
                healAmount = AttributeSummer.CalcPercentage(power, target.mana) + AttributeSummer.Calc(origin, this);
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
            // An expired effect adds no mana.
            if (Expired())
            {
                return;
            }

            if (unit != null)
            {
                target = unit;
                // healAmount was fixed at Build, so changes to target.mana after Build do not
                // change this amount.
                target.NetworkcurrentMana = target.currentMana + healAmount;
            }
        }

        public Mana(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
    }
}
