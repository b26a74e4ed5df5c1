/*
 * Damage calculator for a hitbox that hooks itself in once the hitbox signals it is ready. Damage
 * is the attack stat scaled by the source's percentage plus flat damage. It is tripled against
 * targets at or below 25 normalized health, may be tripled again on a critical roll, and is then
 * reduced by armor.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class SoulStealCalculator : MonoBehaviour, IDamageCalculator
    {
        private Hitbox _hitbox;

        private void Awake()
        {
            _hitbox = GetComponent<Hitbox>();

            // Injection waits for OnHitboxReady instead of running in Awake or Start.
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

            float damage = ((source.type == HitType.Magical ? Stats.Instance.magicAttack.Current : Stats.Instance.attack.Current) * (source.statusPercentage / 100f)) + source.damage;

            // The bonus applies at or below 25, so a target at 25 is hit for 300 instead of 100.
            if (target.NormalizedHealth <= 25f)
            {
                damage *= 3f;
            }

            if (PXDice.GiveMe(Stats.Instance.critical.Current))
            {
                result.isCritical = true;
                // A low-health bonus and a critical stack to nine times the base damage before
                // armor.
                damage *= 3f;
            }

            // Physical hits use armor and magical hits use magic armor, reduced with both
            // characters' levels.
            result.damage = ArmorManager.Instance.ReduceDamage(damage, source.type == HitType.Magical ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());

            return result;
        }
    }
}
