namespace Dravirel.RPG
{
    /// <summary>
    /// World difficulty, ordered from easiest: loot sets compare against it with greater-than.
    /// </summary>
    public enum Difficulties
    {
        Normal,
        Nightmare,
        Noyah
    }
}
