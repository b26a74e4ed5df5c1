namespace Dravirel.RPG
{
    /// <summary>
    /// Older name for a DamageSource's type, used by the spell calculators (Detachment,
    /// Hemorrhage, WellSpring, BurningSouls). They test it where the other calculators test
    /// Magical, to pick the magic attack and the target's magic armor, so it stands for Magic.
    /// </summary>
    public static class ElementType
    {
        public const DamageType nonMagic = DamageType.Magic;
    }
}
