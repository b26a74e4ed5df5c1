/*
 * Turns an effect's per-stat percentages into one flat amount by scaling each of the caster's
 * stats and adding up the results.
 */
using Dravirel.Buff.Scriptable;

namespace Dravirel.Buff
{
    public static class AttributeSummer
    {
        public static float Calc(Unit caster, Effect effect)
        {
            // Each term is percentage/100 times that stat. For example, 25 percent of an armor of
            // 80 adds 20. A zero percentage adds nothing, and a negative one subtracts.
            var result = 0
                       + CalcPercentage(effect.ArmorPercentage, caster.armor)
                       + CalcPercentage(effect.CriticalPercentage, caster.critical)
                       + CalcPercentage(effect.ManaPercentage, caster.mana)
                       + CalcPercentage(effect.AtkSpeedPercentage, caster.attackSpeed)
                       + CalcPercentage(effect.HPPercentage, caster.hp)
                       + CalcPercentage(effect.MArmorPercentage, caster.magicArmor)
                       + CalcPercentage(effect.MoveSpeedPercentage, caster.moveSpeed)
                       + CalcPercentage(effect.ATKPercentage, caster.physicAttack)
                       + CalcPercentage(effect.MATKPercentage, caster.magicAttack)
                       + CalcPercentage(effect.GatheringPowerPercentage, caster.gatheringPower)
                       + CalcPercentage(effect.FishingPowerPercentage, caster.fishingPower);

            return result;
        }

        public static float CalcPercentage(float percentage, float stat)
        {
            // The division is done in float, so fractions survive: 5 percent of 30 gives 1.5.
            return (percentage / 100) * stat;
        }
    }
}
