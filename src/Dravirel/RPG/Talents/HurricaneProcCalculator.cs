/*
 * Damage calculator injected into its hitbox once the hitbox is ready. Every living target hit is
 * put to sleep for 10. Damage uses source.damage both as a percentage of attack or magic attack
 * and as the flat base. The result may triple on a critical roll and is then reduced by the
 * matching armor.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class HurricaneProcCalculator : MonoBehaviour, IDamageCalculator
    {

        Hitbox _hitbox;

        void Awake()
        {
            _hitbox = GetComponent<Hitbox>();
            _hitbox.OnHitboxReady += InjectCalculator;
        }

        void InjectCalculator()
        {
            _hitbox.InjectCalculator(this);
        }

        public DamageResult Damage(DamageSource source, ITarget target)
        {
            var result = new DamageResult();

            result.canApplyDamage = !target.IsDead();

            if (result.canApplyDamage)
            {
                HitboxManager.Instance.AddSleepOn(target.GetID(), 10);
            }

            // Damage 100 with attack 200 gives 200 * 100 / 100 + 100 = 300 before the critical
            // roll and armor.
            float dmg = (source.type == AttackType.Magical) ?
                ((Stats.Instance.magicAttack.Current * (source.damage / 100)) + source.damage)
                :
                ((Stats.Instance.attack.Current * (source.damage / 100)) + source.damage);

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

			return result;
        }
    }
}
