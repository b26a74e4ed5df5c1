namespace Dravirel.RPG
{
    /// <summary>
    /// Older names for a DamageSource's type and intent, still used by some calculators and hitboxes.
    /// </summary>
    public static class HitType
    {
        public const DamageType Magical = DamageType.Magic;
        public const DamageIntent Damage = DamageIntent.Damage;
    }
}
