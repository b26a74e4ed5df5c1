/*
 * Computes the damage of each hit for the hitbox it sits on, and registers itself once that hitbox
 * reports it is ready. Damage is scaled by the caster's attack or magic attack, adjusted by
 * Cremation and tripled on a critical roll. The target's matching armor then reduces it. When
 * BurningRush is maximized and unlocked, living targets that are burning are also stunned.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class BurningRushCalculator : MonoBehaviour, IDamageCalculator
    {
        [Header("Stun")]
        public int stunDuration = 7;

        Hitbox _hitbox;

        void Awake()
        {
            _hitbox = GetComponent<Hitbox>();
            // Subscribing in Awake lets InjectCalculator run as soon as the hitbox raises
            // OnHitboxReady.
            _hitbox.OnHitboxReady += InjectCalculator;
        }

        void InjectCalculator()
        {
            _hitbox.InjectCalculator(this);
        }

        public DamageResult Damage(DamageSource source, ITarget target)
        {
            var result = new DamageResult();

            // Dead targets still go through the full calculation; this flag only records that the
            // damage should not apply, and it also blocks the stun.
            result.canApplyDamage = !target.IsDead();

            if (BurningRush.Instance.Maximized && BurningRush.Instance.isUnlocked)
            {
                if (result.canApplyDamage && BurningTalent.Instance.IsTargetBurning(target))
                {
                    HitboxManager.Instance.AddStunOn(target.GetID(), stunDuration);
                }
            }

            // Adds a percentage part and a flat part: magic attack 300, statusPercentage 50 and
            // damage 100 give 300 * 0.5 + 100 = 250 before Cremation and the critical roll.
            float dmg = (source.type == AttackType.Magical) ?
                ((Stats.Instance.magicAttack.Current * (source.statusPercentage / 100)) + source.damage)
                :
                ((Stats.Instance.attack.Current * (source.statusPercentage / 100)) + source.damage);

            dmg = Cremation.Instance.CalculateDamage(dmg, target);

            if (PXDice.GiveMe(Stats.Instance.critical.Current))
            {
                result.isCritical = true;
                dmg *= 3;
            }

            result.damage = ArmorManager.Instance.ReduceDamage(
				dmg,
				(source.type == AttackType.Magical) ?
					target.GetMagicArmor()
					:
					target.GetArmor(),
				Level.Instance.current,
				target.GetLevel());

            // Runs with the armor-reduced damage, and only while Cremation is maximized.
            if (Cremation.Instance.Maximized)
            {
                Cremation.Instance.CheckToResetBurningRushCooldown(result.damage, target);
            }

            return result;
        }
    }
}
