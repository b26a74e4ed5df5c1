namespace Dravirel.RPG
{
    /// <summary>
    /// Older name for a DamageSource's type, still used by the proc calculators.
    /// </summary>
    public static class AttackType
    {
        public const DamageType Magical = DamageType.Magic;
    }
}
