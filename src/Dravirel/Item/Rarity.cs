namespace Dravirel.Item
{
    /// <summary>
    /// Rarity of one item instance. The values run 0 to 5 and are used as indexes (loot bags,
    /// refine colours, the overlays lit as rarities[value - 1]) and sent over the network as ints.
    /// </summary>
    public enum Rarity
    {
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary,
        Corrupted
    }
}
