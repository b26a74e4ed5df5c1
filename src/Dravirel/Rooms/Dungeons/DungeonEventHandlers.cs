/*
 * Declares a callback that receives a RoomCluster and returns nothing.
 */
namespace Dravirel.Rooms.Dungeons
{
    public delegate void DungeonInitHandler(RoomCluster cluster);
}
