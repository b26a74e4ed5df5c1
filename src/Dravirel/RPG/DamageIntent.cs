namespace Dravirel.RPG
{
    /// <summary>
    /// Whether a hitbox hurts or heals what it touches. harmful and Negative are older names for
    /// Damage; a healing hitbox uses percentaceOfTargetHealth of its DamageSource.
    /// </summary>
    public enum DamageIntent
    {
        Damage,
        Healing,
        harmful = Damage,
        Negative = Damage
    }
}
