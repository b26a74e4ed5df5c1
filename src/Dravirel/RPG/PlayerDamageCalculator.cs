/*
 * Turns a DamageSource into a DamageResult using the local player's Stats: magic or physical
 * attack scaled by statusPercentage, plus flat damage. Harmful intents roll a critical hit that
 * triples the amount, then pass through ArmorManager with the target's matching armor and both
 * levels. Other intents are only rounded up. canApplyDamage only reports whether the target is
 * already dead; the damage is computed either way.
 */
using Dravirel.Helpers;
using UnityEngine;
namespace Dravirel.RPG
{
    public class PlayerDamageCalculator : IDamageCalculator
    {
        public DamageResult Damage(DamageSource source, ITarget target)
        {
            // calculate damage amount
            DamageResult result = new DamageResult();
            result.canApplyDamage = !target.IsDead();

            // Example: attack 200, statusPercentage 150 and damage 10 give 200 × 1.5 + 10 = 310.
            var damageToApply = (
                    source.type == DamageType.Magic ?
                        (Stats.Instance.magicAttack.Current) :
                        (Stats.Instance.attack.Current)
                 ) * (source.statusPercentage / 100f) + source.damage; // multiplier plus status effect damage


            if (source.intent == DamageIntent.Negative)
            {
                // check critical
                if (PXDice.GiveMe(Stats.Instance.critical.Current))
                {
                    result.isCritical = true;
                    damageToApply *= 3f;
                }

                result.damage = ArmorManager.Instance.
                    ReduceDamage(damageToApply,
                     (source.type == DamageType.Magic) ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());


                return result;
            }
            else
            {
                result.damage = Mathf.Ceil(damageToApply);

                return result;
            }
        }
    }
}
