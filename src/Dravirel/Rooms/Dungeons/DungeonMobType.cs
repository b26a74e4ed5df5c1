/*
 * Ranks dungeon mob roles from Trash at 0 to Boss at 3.
 */
namespace Dravirel.Rooms.Dungeons
{
    public enum DungeonMobType
    {
        Trash,
        Elite,
        Miniboss,
        Boss
    }
}
