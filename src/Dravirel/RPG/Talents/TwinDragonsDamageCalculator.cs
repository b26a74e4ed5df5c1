using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    /// <summary>
    /// Calculator that counts kills and, after enough of them, resets the Twin Dragons cooldown.
    /// </summary>
    public class TwinDragonsDamageCalculator : IDamageCalculator
    {
        public int kills;

        /// <summary>
        /// This default of 3 is always replaced by the value passed to the constructor.
        /// </summary>
        private int numberOfKillsToResetCooldown = 3;

        public TwinDragonsDamageCalculator(int numberOfKillsToResetCooldown)
        {
            this.numberOfKillsToResetCooldown = numberOfKillsToResetCooldown;
        }

        public DamageResult Damage(DamageSource source, ITarget target)
        {
            var result = new DamageResult();

            result.canApplyDamage = !target.IsDead();

            float damage = ((source.type == HitType.Magical ? Stats.Instance.magicAttack.Current : Stats.Instance.attack.Current) * (source.statusPercentage / 100f)) + source.damage;

            if (PXDice.GiveMe(Stats.Instance.critical.Current))
            {
                result.isCritical = true;
                damage *= 3f;
            }

            result.damage = ArmorManager.Instance.ReduceDamage(damage, source.type == HitType.Magical ? target.GetMagicArmor() : target.GetArmor(), Level.Instance.current, target.GetLevel());
            // The kill check uses damage after armor, so only a hit that really kills the target
            // counts.
            ProcessEffect(result.damage, target);
            return result;
        }

        private void ProcessEffect(float damage, ITarget target)
        {
            if (damage >= target.CurrentHealth)
            {
                kills++;
            }

            if (kills >= numberOfKillsToResetCooldown)
            {
                TwinDragons.Instance.ResetCooldown();
                // Setting kills to -999 stops the reset from firing again, since about a thousand
                // more kills would be needed to reach the threshold.
                kills = -999;
            }
        }
    }
}
