namespace Project.Framework.Quest
{
    /// <summary>
    /// What a quest step asks the player to do.
    /// </summary>
    public enum QuestType
    {
        Collect,
        Enchant,
        Reforge,
        Kill,
        Dungeon,
        Disenchant,
        Map
    }
}
