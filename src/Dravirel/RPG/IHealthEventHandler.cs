namespace Dravirel.RPG
{
    /// <summary>
    /// Raised with the health as a percentage of max, the health, the max and the shell as a
    /// percentage of max.
    /// </summary>
    public delegate void IHealthEventHandler(float normalized, float amount, float max, float normalizedShell);
}
