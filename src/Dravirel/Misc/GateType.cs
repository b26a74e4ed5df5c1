namespace Dravirel.Misc
{
    /// <summary>
    /// Material of the door built in a city gate; None when no door stands, the state of a
    /// gate before it is built and after its door breaks. Sent over the network and saved as an
    /// int.
    /// </summary>
    public enum GateType
    {
        None,
        Wood,
        Iron,
        Gold
    }
}
