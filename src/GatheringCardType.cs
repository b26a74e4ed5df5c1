/// <summary>
/// What a gathering spot of a room spawns.
/// </summary>
public enum GatheringCardType
{
    Tree,
    Ore,
    Herb,
    Treasure
}
