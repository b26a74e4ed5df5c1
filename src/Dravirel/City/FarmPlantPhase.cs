namespace Dravirel.City
{
    /// <summary>
    /// Growth stage of a farm plant: small under half grown, big when ready to harvest.
    /// </summary>
    public enum FarmPlantPhase
    {
        Small,
        Medium,
        Big
    }
}
