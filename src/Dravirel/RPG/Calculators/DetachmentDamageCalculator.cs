/*
 * Computes damage from a base value boosted per whole block of drained mana, plus a share of spell
 * power. Attack-intent hits may crit at triple damage, are reduced by ArmorManager and are then
 * rounded up; other intents are only rounded up.
 */
using Dravirel.Helpers;
using UnityEngine;
namespace Dravirel.RPG.Calculators
{
    public class DetachmentDamageCalculator : IDamageCalculator
    {
        private float baseDamage;
        private float damagePercentageScalingPerMana;
        private float spellPower;
        private float spellPowerDamageScaling;
        private float manaToIncreaseDamage;
        private float drainedMana;
        public DetachmentDamageCalculator(float baseDamage, float damagePercentageScalingPerMana, float spellPower, float spellPowerDamageScaling, float manaToIncreaseDamage, float drainedMana)
        {
            this.baseDamage = baseDamage;
            this.damagePercentageScalingPerMana = damagePercentageScalingPerMana;
            this.spellPower = spellPower;
            this.spellPowerDamageScaling = spellPowerDamageScaling;
            this.manaToIncreaseDamage = manaToIncreaseDamage;
            this.drainedMana = drainedMana;
        }
        public DamageResult Damage(DamageSource source, ITarget target)
        {
            DamageResult result = new DamageResult();
            result.canApplyDamage = !target.IsDead();
            // Counts whole blocks of drained mana: 45 drained with 10 per block gives 4.
            int manaMultiplier = Mathf.FloorToInt(drainedMana / manaToIncreaseDamage);
            
            // With 5 percent per block and 4 blocks this is 0.2.
            float damagePercentage = damagePercentageScalingPerMana * manaMultiplier / 100;
            // Base damage appears twice, once plain and once scaled: base 100, percentage 0.2 and
            // spell power 50 at 30 percent give 100 + 120 + 15 = 235.
            float pureDamage = baseDamage + (baseDamage*(1+damagePercentage)) + (spellPower * (spellPowerDamageScaling / 100));
                
            // Both branches below overwrite this value.
            result.damage = Mathf.Ceil(pureDamage);
            if (source.intent == DamageSource.Intent.Attack )
            {
                /* CRITICALS */
                if (PXDice.GiveMe(Stats.Instance.critical.Current))
                {
                    result.isCritical = true;
                    pureDamage *= 3;
                }

                // Unlike the other calculators, the reduced damage is rounded up before returning.
                result.damage = ArmorManager.Instance.ReduceDamage(pureDamage, source.type == ElementType.nonMagic ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());
                
                /* CALCULATE ARMOUR AND OTHER MODIFIERS */
                result.damage = Mathf.Ceil(result.damage);
                return result;
            }
            result.damage = Mathf.Ceil(pureDamage);
            return result;
        }
    }
}
