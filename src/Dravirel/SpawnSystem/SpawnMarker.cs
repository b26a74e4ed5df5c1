/*
 * Component that links an object to a room; EnqueueOnRespawn has an empty body.
 */
using Dravirel.Rooms;
using UnityEngine;

namespace Dravirel.SpawnSystem
{
    public class SpawnMarker : MonoBehaviour
    {
        public RoomData room;

        public void EnqueueOnRespawn()
        {
        }
    }
}
