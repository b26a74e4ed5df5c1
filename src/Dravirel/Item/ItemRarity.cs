namespace Dravirel.Item
{
    /// <summary>
    /// Rarity set on an item asset. None hides the overlay; the other values start at 1, so the
    /// overlay shown is child value - 1.
    /// </summary>
    public enum ItemRarity
    {
        None,
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary
    }
}
