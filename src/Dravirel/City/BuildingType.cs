namespace Dravirel.City
{
    /// <summary>
    /// What stands on a city lot; None is an empty lot. Sent over the network as an int.
    /// </summary>
    public enum BuildingType
    {
        None,
        Furnace,
        Mill,
        Inn,
        Farm,
        MinorTower,
        HeavyTower,
        MagicTower
    }
}
