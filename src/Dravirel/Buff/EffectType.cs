/*
 * A plain enum with implicit values counting from zero in written order: HealingOverTime is 0,
 * FortifyMana is 32, and inserting a member renumbers every later one.
 */
namespace Dravirel.Buff
{
    /// <summary>
    /// One value per effect class; EffectFactory makes the class of an effect's type.
    /// </summary>
    public enum EffectType
    {
        HealingOverTime,
        DamageOverTime,
        Damage,
        Healing,
        Mana,
        ManaOverTime,
        HPDrain,
        HPDrainOverTime,
        ManaDrain,
        ManaDrainOverTime,

        Stun,
        Snare,
        Slow,
        Swift,
        Sleep,
        Immune,
        Invisible,

        FortifyAttack,
        FortifyMAttack,
        FortifyArmor,
        FortifyMagicArmor,
        FortifyAttackSpeed,
        ReduceCooldown,
        FortifyCritical,

        /// <summary>
        /// These are the same seven stats in the same order as the Fortify group, so each one sits
        /// seven values after its counterpart.
        /// </summary>
        WeakAttack,
        WeakMAttack,
        WeakArmor,
        WeakMagicArmor,
        WeakAttackSpeed,
        IncreaseCooldown,
        WeakCritical,

        FortifyHP,
        FortifyMana
    }
}
