/*
 * Builds a healing amount from a share of the target's current health, a flat amount and a share
 * of Stats.Instance magic attack.
 */
namespace Dravirel.RPG
{
    public class HealingCalculator : IDamageCalculator
    {
        public DamageResult Damage(DamageSource source, ITarget target)
        {
            // For example, 400 current health at 10 percent gives 40.
            float percentedHealth = target.CurrentHealth * source.percentaceOfTargetHealth / 100f;

            // Continuing the example, damage 5 and magic attack 50 at statusPercentage 20 add 5 +
            // 10, giving 55; a dead target gets canApplyDamage false and healing is never
            // critical.
            return new DamageResult
            {
                damage = percentedHealth + source.damage + Stats.Instance.magicAttack.Current * source.statusPercentage / 100f,
                canApplyDamage = !target.IsDead(),
                isCritical = false
            };
        }
    }
}
