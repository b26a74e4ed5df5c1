namespace Dravirel.RPG.Talents
{
    /// <summary>
    /// A talent the player casts: skill slots and the talent tree read its mana cost and cooldown.
    /// </summary>
    public interface ISkill
    {
        float manaCost { get; }
        /// <summary>
        /// The mana cost at the next talent level.
        /// </summary>
        float nextManaCost { get; }
        float cooldown { get; }
        /// <summary>
        /// Whole seconds left on the cooldown.
        /// </summary>
        int RemainTime { get; }
        float NormalizedCooldown { get; }

        void Cast();
        void Evaluate();
        void Proc();
    }
}
