/*
 * Ends a travel by raising the CorgiEngine camera event that makes the camera start following
 * again.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using com.ootii.Messages;

namespace Dravirel.Rooms
{
    public class RoomTraveler : MonoBehaviour
    {
        private void Start()
        {

        }

        public void OnTravelRequested(IMessage rMessage)
        {
        }

        public void EndTravel()
        {
            MMCameraEvent.Trigger(MMCameraEventTypes.StartFollowing);
        }
    }
}
