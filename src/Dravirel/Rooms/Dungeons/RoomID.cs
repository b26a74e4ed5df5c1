/*
 * A component that holds a single public string ID on its GameObject.
 */
using UnityEngine;

namespace Dravirel.Rooms.Dungeons
{
    public class RoomID : MonoBehaviour
    {
        public string ID;

    }
}
