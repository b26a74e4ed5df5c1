namespace Dravirel.RPG
{
    /// <summary>
    /// Older name for the BuffArchetype of a BuffGroup.
    /// </summary>
    public static class GroupArchetype
    {
        public const BuffArchetype None = BuffArchetype.None;
    }
}
