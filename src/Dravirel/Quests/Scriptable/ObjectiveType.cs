namespace Dravirel.Quests.Scriptable
{
    /// <summary>
    /// What an objective asks for; both kinds count an item in the inventory.
    /// </summary>
    public enum ObjectiveType
    {
        CollectItem,
        CraftItem
    }
}
