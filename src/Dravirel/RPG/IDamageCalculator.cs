namespace Dravirel.RPG
{
    /// <summary>
    /// Turns a hitbox's DamageSource into the damage a target takes. Hitboxes use
    /// PlayerDamageCalculator unless a talent injects its own.
    /// </summary>
    public interface IDamageCalculator
    {
        DamageResult Damage(DamageSource source, ITarget target);
    }
}
