namespace Dravirel.RPG
{
    /// <summary>
    /// Raised with the amount of a hit or a heal on the local player's health.
    /// </summary>
    public delegate void HealthEventHandler(float value, DamageType type, bool isCritical);
}
