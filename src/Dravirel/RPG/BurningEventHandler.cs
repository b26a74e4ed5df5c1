namespace Dravirel.RPG
{
    /// <summary>
    /// Raised with the id of the burn's caster and the damage of one burning tick.
    /// </summary>
    public delegate void BurningEventHandler(int casterID, float damage);
}
