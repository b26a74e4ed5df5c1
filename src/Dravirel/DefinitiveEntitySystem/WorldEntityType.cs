namespace Dravirel.DefinitiveEntitySystem
{
    /// <summary>
    /// What a world entity spawn point fills itself with.
    /// </summary>
    public enum WorldEntityType
    {
        Tree,
        Ore,
        Herb,
        Chest,
        PowerUp,
        Faction
    }
}
