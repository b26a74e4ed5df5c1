namespace Dravirel.City
{
    /// <summary>
    /// Which plant model a seed grows on a farm camp.
    /// </summary>
    public enum PlantSprite
    {
        Wheat,
        Rice,
        Corn,
        Coffee
    }
}
