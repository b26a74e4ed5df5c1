/*
 * Computes damage from the source's base damage scaled by a caster stat. It fires a callback on
 * living targets and doubles the damage when maximized against targets with high normalized
 * health. Attack-intent hits may crit and go through ArmorManager; other intents are only rounded
 * up.
 */
using Dravirel.Helpers;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.RPG.Calculators
{
    public class BurningSoulsDamageCalculator : IDamageCalculator
    {
        private bool isMaximized;
        private BurningSoulsCallback _callback;
        public BurningSoulsDamageCalculator(bool isMaximized, BurningSoulsCallback callback)
        {
            this.isMaximized = isMaximized;
            this._callback = callback;
        }
        public DamageResult Damage(DamageSource source, ITarget target)
        {
            DamageResult result = new DamageResult();
            
            result.canApplyDamage = !target.IsDead();
            // Takes magic attack when the source type is nonMagic and plain attack otherwise.
            float attack = source.type == ElementType.nonMagic ? Stats.Instance.magicAttack.Current : Stats.Instance.attack.Current;
            // Example: attack 50 and source damage 20 give 50 * 0.2 + 20 = 30.
            float pureDamage = (attack * (source.damage / 100f)) + source.damage;
                
            if (result.canApplyDamage)
            { 
                // Fires for every living target, whatever the intent, before any multiplier is
                // applied.
                _callback.Invoke(target);
            }
                
            // Doubling happens before the crit, so a maximized crit is six times the pure damage.
            if (isMaximized && target.NormalizedHealth >=80)
            {
                pureDamage *= 2; 
            }
                    
            if (source.intent == DamageSource.Intent.Attack )
            {
                /* CRITICALS */
                if (PXDice.GiveMe(Stats.Instance.critical.Current))
                {
                    result.isCritical = true;
                    pureDamage *= 3;
                }

                // Attack results come straight from ReduceDamage with no rounding here.
                result.damage = ArmorManager.Instance.ReduceDamage(pureDamage, source.type == ElementType.nonMagic ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());
                /* CALCULATE ARMOUR AND OTHER MODIFIERS */
                return result;
            }
            result.damage = Mathf.Ceil(pureDamage);
            return result;
        }
    }
}
