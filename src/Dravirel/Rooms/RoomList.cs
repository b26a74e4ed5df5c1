/*
 * ScriptableObject asset listing the rooms RoomManager instantiates, in order, at world
 * generation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Rooms
{
    [CreateAssetMenu(fileName = "new RoomList", menuName = "RoomManagement/New RoomList", order = 0)]
    public class RoomList : ScriptableObject
    {
        public List<Room> rooms = new List<Room>();
    }
}
