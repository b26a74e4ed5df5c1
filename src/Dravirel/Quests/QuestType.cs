namespace Dravirel.Quests
{
    /// <summary>
    /// Which quest class QuestFactory builds from a quest asset.
    /// </summary>
    public enum QuestType
    {
        Simple
    }
}
