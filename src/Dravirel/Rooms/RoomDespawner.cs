/*
 * Unloads loaded rooms that nobody needs after a travel. On the server it keeps the destination
 * plus each observing connection's player room. On a client it keeps the destination plus the
 * local player's current room. RoomManager.UnloadRoom still applies its own persistence and
 * dungeon checks to every room passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Dravirel.MONGeneral;

namespace Dravirel.Rooms
{
    public class RoomDespawner : NetworkBehaviour
    {
        public void Awake()
        {
            MON.roomDespawner = this;
        }

        public void DespawnRooms(string whereItGoes, bool isServer)
        {
            if (isServer)
            {
                RoomDespawningServer(whereItGoes);
            }
            else
            {
                RoomDespawningClient(whereItGoes);
            }
        }

        public void RoomDespawningServer(string whereItGoes)
        {
            List<string> roomsThatShouldntDespawn = new List<string>();
            roomsThatShouldntDespawn.Add(whereItGoes);

            // Each observer connection's identity is a player object whose Passport names its
            // current room, so any room holding an observed player stays loaded.
            foreach (var conn in netIdentity.observers.Values)
            {
                GameObject o = conn.identity.gameObject;
                Passport p = o.GetComponent<Passport>();
                roomsThatShouldntDespawn.Add(p.whereIam);
            }

            // UnloadRoom replaces roomsLoaded with a filtered copy instead of removing entries in
            // place, so this loop over the old list is not disturbed.
            foreach (var room in MON.roomManager.roomsLoaded)
            {
                if (ShouldDespawnRoom(room, roomsThatShouldntDespawn))
                {
                    MON.roomManager.UnloadRoom(room, true);
                }
            }
        }


        public void RoomDespawningClient(string whereItGoes)
        {
            List<string> roomsThatShouldntDespawn = new List<string>();
            roomsThatShouldntDespawn.Add(whereItGoes);
            roomsThatShouldntDespawn.Add(MON.playerPassport.whereIam);

            foreach (var room in MON.roomManager.roomsLoaded)
            {
                if (ShouldDespawnRoom(room, roomsThatShouldntDespawn))
                {
                    MON.roomManager.UnloadRoom(room, false);
                }
            }
        }

        /// <summary>
        /// Returns true when the room's id matches none of the places, which
        /// means the room should be unloaded.
        /// </summary>
        public bool ShouldDespawnRoom(RoomData room, List<string> places)
        {
            foreach (var place in places)
            {
                if (room.id.Equals(place))
                    return false;
            }

            return true;
        }
    }
}
