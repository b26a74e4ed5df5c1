/*
 * Declares a room data notification signature that takes no arguments.
 */
namespace Dravirel.Rooms
{
    public delegate void RoomDataEventHandler();
}
