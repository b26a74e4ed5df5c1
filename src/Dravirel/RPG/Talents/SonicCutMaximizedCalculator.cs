/*
 * Damage calculator for a bullet's hitbox that counts its successful hits. The counter is reset in
 * OnEnable, so each activation starts from zero. Every live hit applies burning and adds one to
 * the count. From the second counted hit on, damage is tripled, and a critical roll can triple it
 * again before armor reduction.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class SonicCutMaximizedCalculator : MonoBehaviour, IDamageCalculator
    {
        /// <summary>
        /// Counts hits on live targets across all targets for this calculator, not for each target
        /// separately.
        /// </summary>
        [SerializeField] private int _hits;
        private Bullet _bullet;

        public void Awake()
        {
            _bullet = GetComponent<Bullet>();
        }

        public void Start()
        {
            // Injected at Start, after Awake has cached the Bullet.
            _bullet.InjectCalculatorOnHitbox(this);
        }

        private void OnEnable()
        {
            // Resetting here means a re-enabled bullet begins at zero hits again.
            _hits = 0;
        }

        public DamageResult Damage(DamageSource source, ITarget target)
        {
            var result = new DamageResult();

            result.canApplyDamage = !target.IsDead();

            if (result.canApplyDamage)
            {
                BurningTalent.Instance.ApplyBurning(target);
                _hits++;
            }

            // The stat is scaled by statusPercentage, and the flat damage is then added on top.
            float damage = ((source.type == HitType.Magical ? Stats.Instance.magicAttack.Current : Stats.Instance.attack.Current) * (source.statusPercentage / 100f)) + source.damage;

            // The count is already increased for the current hit, so the first live hit is normal
            // and the second or later is tripled. A dead target leaves the count unchanged, yet it
            // can still get the multiplier.
            if (_hits > 1)
            {
                damage *= 3f;
            }

            if (PXDice.GiveMe(Stats.Instance.critical.Current))
            {
                result.isCritical = true;
                // The two multipliers stack: 100 becomes 300 after the second hit and 900 with a
                // critical.
                damage *= 3f;
            }

            result.damage = ArmorManager.Instance.ReduceDamage(damage, source.type == HitType.Magical ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());

            return result;
        }
    }
}
