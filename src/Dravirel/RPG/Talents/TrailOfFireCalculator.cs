/*
 * Damage calculator for a fire-trail hitbox that hooks itself in once the hitbox signals it is
 * ready. For live targets, and only while the TrailOfFire talent is maximized and unlocked, each
 * hit slows the target and applies burning. Damage is then rolled for a critical and reduced by
 * the target's armor.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class TrailOfFireCalculator : MonoBehaviour, IDamageCalculator
    {
        private Hitbox _hitbox;

        private void Awake()
        {
            _hitbox = GetComponent<Hitbox>();

            // Injection waits for the hitbox's ready event rather than running in Awake.
            _hitbox.OnHitboxReady += InjectCalculator;
        }

        private void InjectCalculator()
        {
            _hitbox.InjectCalculator(this);
        }

        public DamageResult Damage(DamageSource source, ITarget target)
        {
            var result = new DamageResult();

            result.canApplyDamage = !target.IsDead();

            // Slow and burning need a live target, a maximized talent and an unlocked talent.
            // Otherwise only damage is computed.
            if (result.canApplyDamage && TrailOfFire.Instance.Maximized && TrailOfFire.Instance.isUnlocked)
            {
                HitboxManager.Instance.AddSlowOn(target.GetID(), TrailOfFire.Instance.moveSpeedReduction, TrailOfFire.Instance.moveSpeedReductionTime);
                BurningTalent.Instance.ApplyBurning(target);
            }

            // Here the attack stat is scaled by source.damage read as a percentage, and
            // source.damage is then added again: with attack 200 and damage 40 that gives 200 *
            // 0.4 + 40 = 120.
            float damage = ((source.type == HitType.Magical ? Stats.Instance.magicAttack.Current : Stats.Instance.attack.Current) * (source.damage / 100f)) + source.damage;

            if (PXDice.GiveMe(Stats.Instance.critical.Current))
            {
                result.isCritical = true;
                // A critical hit triples the damage before armor, so 120 becomes 360.
                damage *= 3f;
            }

            result.damage = ArmorManager.Instance.ReduceDamage(damage, source.type == HitType.Magical ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());

            return result;
        }
    }
}
