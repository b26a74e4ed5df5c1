namespace Dravirel.Events
{
    /// <summary>
    /// The world event running now. Always (also named NothingSpecial and None) is the state with
    /// no event: mobs and spawns tied to it appear whatever runs. Sent over the network as an
    /// int. Files that call it EventTypes alias that name to this enum.
    /// </summary>
    public enum EventType
    {
        Always,
        Rain,
        NothingSpecial = Always,
        None = Always
    }
}
