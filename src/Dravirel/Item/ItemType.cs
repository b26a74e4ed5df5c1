namespace Dravirel.Item
{
    /// <summary>
    /// Kind of an item asset: what slot it goes to and how crafting and the inventory treat it.
    /// </summary>
    public enum ItemType
    {
        Weapons,
        Armors,
        Helmets,
        Accessories,
        Consumables,
        Reagents,
        FishingRod,
        Pickaxe,
        Trinket,
        Builders,
        Blueprints,
        Other,
        NaN,
        // Crafting names the consumables once in the singular.
        Consumable = Consumables
    }
}
