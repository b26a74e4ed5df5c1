/*
 * Computes damage as a base value plus shares of magic attack and Health.Instance.Max. When
 * maximized, it also adds a share of the target's EnemyHealth maximum. Attack-intent hits may
 * triple on a crit and pass through ArmorManager; other intents are rounded up.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Calculators
{
    public class HemorrahageDamageCalculator : IDamageCalculator
    {
        private float baseDamage;
        private float spellPowerScaling;
        private float hpPercentage;
        private float hpPercentageExtra;
        private bool isMaximized;
        
        public HemorrahageDamageCalculator(float baseDamage, float spellPowerScaling, float hpPercentage, float hpPercentageExtra, bool isMaximized)
        {
            this.baseDamage = baseDamage;
            this.spellPowerScaling = spellPowerScaling;
            this.hpPercentage = hpPercentage;
            this.hpPercentageExtra = hpPercentageExtra;
            this.isMaximized = isMaximized;
        }
        
        public DamageResult Damage(DamageSource source, ITarget target)
        {
            DamageResult result = new DamageResult();
            result.canApplyDamage = !target.IsDead();

            // Scaling values are percentages: 50 with magic attack 40 adds 20.
            float bonusDamageFromHit = ((spellPowerScaling / 100f)*(Stats.Instance.magicAttack.Current));
            // 5 percent of a Health.Instance.Max of 200 adds 10.
            float bonusDamageFromHP = (Health.Instance.Max * (hpPercentage / 100f));
            float bonusDamageFromTargetHP = 0;
            if (isMaximized)
            {
                // Needs an EnemyHealth on the target object; GetComponent returns null otherwise
                // and this line throws.
                bonusDamageFromTargetHP = target.Target.GetComponent<Dravirel.RPG.Enemies.EnemyHealth>().Max * (hpPercentageExtra / 100f);
            } 
            
            // Example: base 20 + 20 + 10 + 2 percent of an enemy max of 1000 (20) gives 70.
            float pureDamage = baseDamage + bonusDamageFromHit + bonusDamageFromHP + bonusDamageFromTargetHP;
                
            if (source.intent == DamageSource.Intent.Attack )
            {
                /* CRITICALS */
                if (PXDice.GiveMe(Stats.Instance.critical.Current))
                {
                    result.isCritical = true;
                    pureDamage *= 3;
                }

                // The attack path returns the armor-reduced value without rounding it up.
                result.damage = ArmorManager.Instance.ReduceDamage(pureDamage, source.type == ElementType.nonMagic ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());
                /* CALCULATE ARMOUR AND OTHER MODIFIERS */
                return result;
            }
            result.damage = Mathf.Ceil(pureDamage);
            return result;
        }
    }
}
