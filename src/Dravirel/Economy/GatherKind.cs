namespace Dravirel.Economy
{
    /// <summary>
    /// What a gatherable gives. A tree is gathered for wood, so Tree and Wood are one kind.
    /// </summary>
    public enum GatherKind
    {
        Tree,
        Ore,
        Herb,
        Wood = Tree
    }
}
