namespace Dravirel.Item
{
    /// <summary>
    /// When a loot entry can drop: at any time, by day only or by night only.
    /// </summary>
    public enum LootTime
    {
        Everytime,
        Day,
        Night
    }
}
