namespace Dravirel.Item.UI
{
    /// <summary>
    /// Where a slot sits: in the bag, on the hero, in the storage or on the shortcut bar.
    /// </summary>
    public enum SlotType
    {
        Inventory,
        Equipment,
        Storage,
        Shortcut
    }
}
