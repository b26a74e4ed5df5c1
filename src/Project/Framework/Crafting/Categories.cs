namespace Project.Framework.Crafting
{
    /// <summary>
    /// Crafting window tab of a recipe. The recipe list filters by the value as an int, so the
    /// order is that of the tabs.
    /// </summary>
    public enum Categories
    {
        Misc,
        Accessories,
        Weapon,
        ArmorRobe,
        ArmorLight,
        ArmorHeavy,
        HelmetRobe,
        HelmetLight,
        HelmetHeavy,
        PotionRecovery,
        PotionBuff,
        PotionFlasks,
        CookingFood,
        CookingDrink,
        Farm,
        Mill,
        Furnace,
        Blueprint
    }
}
