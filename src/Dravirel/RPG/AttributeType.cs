namespace Dravirel.RPG
{
    /// <summary>
    /// How an AttributeModifier is summed: BasePercentage of the base first, then Flat, then
    /// FlatPercentage and Percentage compounding on the running value.
    /// Simple and Additive add like Flat; Multiplicative and Multiplier compound like Percentage.
    /// </summary>
    public enum AttributeType
    {
        Flat,
        BasePercentage,
        FlatPercentage,
        Percentage,
        Simple = Flat,
        Additive = Flat,
        Multiplicative = Percentage,
        Multiplier = Percentage
    }
}
