namespace Dravirel.RPG
{
    /// <summary>
    /// Raised when HitboxManager has set a hitbox up, so talents can inject their calculators.
    /// </summary>
    public delegate void HitboxReadyHandler();
}
