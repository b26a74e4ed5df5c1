namespace Dravirel.RPG
{
    /// <summary>
    /// The playable heroes. Chat matches a name against these members exactly.
    /// </summary>
    public enum Heroes
    {
        Allure,
        Ninn,
        Lance,
        Vylat,
        Rhys
    }
}
