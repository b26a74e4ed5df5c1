/*
 * Damage calculator placed on a hitbox object. It applies burning to every live target it hits.
 * The damage formula uses the attack stat scaled by the source's percentage plus flat damage, with
 * a possible critical tripling and then armor reduction.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class SonicCutCalculator : MonoBehaviour, IDamageCalculator
    {
        private Hitbox _hitbox;

        public void Awake()
        {
            // Awake runs before Start, so the hitbox is already cached when Start injects this
            // calculator.
            _hitbox = GetComponent<Hitbox>();
        }

        public void Start()
        {
            // From this point the hitbox sends its damage through this component.
            _hitbox.InjectCalculator(this);
        }

        public DamageResult Damage(DamageSource source, ITarget target)
        {
            var result = new DamageResult();

            // A dead target gets neither burning nor applied damage, although a value is still
            // computed.
            result.canApplyDamage = !target.IsDead();

            if (result.canApplyDamage)
            {
                BurningTalent.Instance.ApplyBurning(target);
            }

            float damage = ((source.type == HitType.Magical ? Stats.Instance.magicAttack.Current : Stats.Instance.attack.Current) * (source.statusPercentage / 100f)) + source.damage;

            if (PXDice.GiveMe(Stats.Instance.critical.Current))
            {
                result.isCritical = true;
                // A critical hit triples the damage before armor reduction, so 100 becomes 300.
                damage *= 3f;
            }

            // The armor type follows the hit type, and both the caster's level and the target's
            // level are passed in.
            result.damage = ArmorManager.Instance.ReduceDamage(damage, source.type == HitType.Magical ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());

            return result;
        }
    }
}
