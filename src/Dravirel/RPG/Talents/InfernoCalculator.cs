/*
 * Computes damage for a hit while the Inferno talent is active. For a live target, and only while
 * Inferno is maximized and unlocked, it slows the target through HitboxManager and applies burning
 * twice. Damage is the attack stat scaled by the source's percentage plus flat damage, may be
 * tripled by a critical roll, and is then reduced by the target's armor.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class InfernoCalculator : IDamageCalculator
    {
        public DamageResult Damage(DamageSource source, ITarget target)
        {
            var result = new DamageResult();

            // A dead target still gets a damage value, but it is flagged so the damage is not
            // applied.
            result.canApplyDamage = !target.IsDead();

            if (result.canApplyDamage && Inferno.Instance.Maximized && Inferno.Instance.isUnlocked)
            {
                HitboxManager.Instance.AddSlowOn(target.GetID(), Inferno.Instance.moveSpeedReduction, Inferno.Instance.moveSpeedReductionTiming);
                BurningTalent.Instance.ApplyBurning(target);
                BurningTalent.Instance.ApplyBurning(target);
            }

            // Magical hits scale magicAttack and others scale attack: with attack 200, a
            // statusPercentage of 50 and damage 30, the result is 200 * 0.5 + 30 = 130.
            float damage = ((source.type == HitType.Magical ? Stats.Instance.magicAttack.Current : Stats.Instance.attack.Current) * (source.statusPercentage / 100f)) + source.damage;

            if (PXDice.GiveMe(Stats.Instance.critical.Current))
            {
                result.isCritical = true;
                // A critical hit triples the damage before armor, so 130 becomes 390.
                damage *= 3f;
            }

            result.damage = ArmorManager.Instance.ReduceDamage(damage, source.type == HitType.Magical ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());

            return result;
        }
    }
}
