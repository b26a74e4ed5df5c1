/*
 * Lists chunk entity kinds; None is value 5 and Faction follows at 6.
 */
namespace Dravirel.World.Entities
{
    public enum ChunkEntityType
    {
        Ore,
        Herb,
        Chest,
        Vine,
        Tree,
        None,
        Faction
    }
}
