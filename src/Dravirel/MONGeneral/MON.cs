using Dravirel.Rooms;
using UnityEngine;

namespace Dravirel.MONGeneral
{
    /// <summary>
    /// Shortcuts to the scene's managers and the local player; each one assigns itself here when
    /// it starts.
    /// </summary>
    public static class MON
    {
        public static MistsOfNoyahGameManager manager;
        public static RoomManager roomManager;
        public static RoomDespawner roomDespawner;
        public static Transform playerTransform;
        public static Passport playerPassport;
    }
}
