/*
 * Computes damage from a base value plus a percentage of magic attack. When maximized, it adds a
 * percentage of the target's EnemyHealth maximum. Attack-intent hits may triple on a crit and pass
 * through ArmorManager; other intents are rounded up.
 */
using Dravirel.Helpers;

namespace Dravirel.RPG.Calculators
{
    public class WellSpringDamageCalculator : IDamageCalculator
    {
        private bool Maximized;
        private float baseDamage;
        private float spellPowerMultiplier;
        private float hpPercentageScaling;
        
        public WellSpringDamageCalculator(bool maximized, float baseDamage, float spellPowerMultiplier, float hpPercentageScaling)
        {
            this.Maximized = maximized;
            this.baseDamage = baseDamage;
            this.spellPowerMultiplier = spellPowerMultiplier;
            this.hpPercentageScaling = hpPercentageScaling;
        }
        
        public DamageResult Damage(DamageSource source, ITarget target)
        {
            DamageResult result = new DamageResult();
            result.canApplyDamage = !target.IsDead();
            
            // Example: base 30 with multiplier 50 and magic attack 40 gives 30 + 20 = 50.
            float pureDamage = baseDamage + ((spellPowerMultiplier / 100f) * Stats.Instance.magicAttack.Current);

            if (Maximized)
            {
                // Requires an EnemyHealth on the target object; 10 percent of a max of 500 adds
                // 50.
                pureDamage += (target.Target.GetComponent<Dravirel.RPG.Enemies.EnemyHealth>().Max*(hpPercentageScaling / 100f));
            }
            
            if (source.intent == DamageSource.Intent.Attack )
            {
                /* CRITICALS */
                if (PXDice.GiveMe(Stats.Instance.critical.Current))
                {
                    result.isCritical = true;
                    pureDamage *= 3;
                }

                // Crit tripling happens before armor reduction; this path returns without
                // rounding.
                result.damage = ArmorManager.Instance.ReduceDamage(pureDamage, source.type == ElementType.nonMagic ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());
                /* CALCULATE ARMOUR AND OTHER MODIFIERS */
                return result;
            }
            // Non-attack intents skip crits and armor entirely.
            result.damage = UnityEngine.Mathf.Ceil(pureDamage);
            return result;
        }
    }
}
