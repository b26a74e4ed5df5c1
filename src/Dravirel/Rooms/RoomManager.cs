/*
 * Builds the world at startup and tracks which rooms are loaded. GenerationRoutine instantiates
 * every room from the RoomList, one per frame and spaced along x, and registers each RoomData in
 * roomInstances. SetRoomAsLoaded and UnloadRoom then move rooms in and out of roomsLoaded, showing
 * them and running their spawn and despawn logic. MessageDispatcher announces the start and end of
 * generation, and isWorldGenerated turns true only after the last room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.ootii.Messages;
using Dravirel.MONGeneral;

namespace Dravirel.Rooms
{
    public class RoomManager : MonoBehaviour
    {
        public static RoomManager Instance;
        
        [Header("Base config")]
        public RoomList roomList;
        
        [Header("Scale")]
        public float physicalDistanceBetweenEachRoom = 800f;
        public Transform worldContainer;
        public bool isWorldGenerated;
        
        [Header("Runtime")]
        public List<RoomData> roomInstances;
        /// <summary>
        /// Rooms currently shown and spawned; RoomDespawner walks this list to decide what to
        /// unload.
        /// </summary>
        public List<RoomData> roomsLoaded;
        
        private void Awake()
        {
            Instance = this;
            isWorldGenerated = false;
            MON.roomManager = this;
        }

        private void Start()
        {
            MessageDispatcher.SendMessage("RoomManager_WorldGeneration_Start", 0);
            StartCoroutine(GenerationRoutine());
        }

        public RoomData FindRoomById(String id)
        {
            return roomInstances.FirstOrDefault(r => r.id.Equals(id));
        }

        /// <summary>
        /// Prefers the spawn point whose whereItComesFrom equals the origin id, and falls back to
        /// the first spawn point. Returns null when no room has this id. A room with no spawn
        /// points must not reach the fallback.
        /// </summary>
        public SpawnPoint FindRoomByIdAndReturnSpawnPoint(string id, string from)
        {
            var roomData = roomInstances.FirstOrDefault(r => r.id.Equals(id));
            if (roomData != null)
            {
                var sp = roomData.spawnPoints.FirstOrDefault(sp => sp.whereItComesFrom.Equals(from));
                if (sp != null)
                {
                    return sp;
                }
                else
                {
                    if (roomData.spawnPoints[0]!= null)
                    {
                        return roomData.spawnPoints[0];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The show and spawn steps run once until the room is unloaded. ShowRoom comes before
        /// OnSpawn so the rift and visuals exist first. On the server the join event fires on every
        /// call, even for a room that is already loaded.
        /// </summary>
        public void SetRoomAsLoaded(RoomData roomData, bool isServer) 
        {
            if (!roomData.isLoaded)
            {
                roomData.ShowRoom();
                roomData.OnSpawn(isServer);
                roomData.isLoaded = true;
                roomsLoaded.Add(roomData);
            }
            
            if (isServer)
            {
                try
                {
                    roomData.CallAnyOneJoinRoomEvent();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        public void UnloadRoom(RoomData roomData, bool isServer)
        {
            if (roomData.dungeonInProgress) return;
            if (roomData.isLoaded && !roomData.isPersistent)
            {
                roomData.OnDespawn(isServer);
                roomData.isLoaded = false;
                roomData.HideRoom();
                // Reassigned as a filtered copy, which removes every entry with this id and leaves
                // any list a caller is iterating unchanged.
                roomsLoaded = roomsLoaded.FindAll(r => !r.id.Equals(roomData.id));
            }
        }

        IEnumerator GenerationRoutine()
        {
            for (int index = 0; index < roomList.rooms.Count; index++)
            {
                Room newRoom = roomList.rooms[index];
                // Rooms sit (index + 1) spacings to the right of the container. With the container
                // at x 0 and a spacing of 800, the first room lands at 800 and the second at 1600.
                GameObject instance = Instantiate(newRoom.prefab, new Vector3(worldContainer.position.x + (physicalDistanceBetweenEachRoom * (index + 1)), 0, 0), Quaternion.identity, worldContainer);
                RoomData rd = instance.GetComponent<RoomData>();
                if (rd != null)
                {
                    rd.id = newRoom.id;
                    rd.name = newRoom.name;
                    rd.OnCreated();
                    
                    if (rd.isPersistent)
                    {
                        // Persistent rooms load at once with isServer false, so only their shared
                        // spawn steps run.
                        SetRoomAsLoaded(rd, false);
                    }
                    else
                    {
                        rd.HideRoom();   
                    }
                    roomInstances.Add(rd);
                }
                else
                {
                    // Prefabs without a RoomData are discarded and never registered.
                    Destroy(instance);   
                }
                // Waits one frame after each room, so instantiation is spread across frames.
                yield return null;
            }
            isWorldGenerated = true;
            MessageDispatcher.SendMessage("RoomManager_WorldGeneration_End", 0);
        }
    }
}
