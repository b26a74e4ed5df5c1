/*
 * Drives the Photon PUN lobby. Connect leads to OnConnectedToMaster, which joins the lobby, after
 * which Photon reports rooms through OnRoomListUpdate. CreateRoom and CreateSinglePlayerRoom start
 * online and offline rooms, clearing inRoom until the OnJoinedRoom callback sets it. Room lists
 * are copied into the gameRooms UI entries one per frame by a coroutine, using the name and
 * description custom properties that CreateRoom publishes to the lobby.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using Project.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Game
{
    using Time = UnityEngine.Time;
    public class LobbyManager : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// Seconds that must pass after lastRoomUpdate before a room list update is shown.
        /// </summary>
        public float roomRefreshRate = 2f;
        public List<GameRoom> gameRooms = new List<GameRoom>();
        private float lastRoomUpdate = 0;
        public bool inRoom = false;

        public void Connect(string region)
        {
            // Disconnects first so the new FixedRegion is used by the next ConnectUsingSettings
            // call.
            PhotonNetwork.Disconnect();
            PhotonNetwork.GameVersion = "0.1pa";
            PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion = region;
            PhotonNetwork.ConnectUsingSettings();
        }

        public void CreateRoom(string name, string description)
        {
            PhotonNetwork.OfflineMode = false;
            // Online rooms hold at most 5 players.
            RoomOptions roomOptions = new RoomOptions() { MaxPlayers = 5 };
            roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
            roomOptions.CustomRoomProperties.Add("description", description);
            roomOptions.CustomRoomProperties.Add("name", name);

            // Only keys listed here are sent to clients in the lobby, which is why
            // UpdateRoomRoutine can read name and description from RoomInfo.
            roomOptions.CustomRoomPropertiesForLobby = new string[] { "description", "name" };
            // The Photon room name is a random number plus the current file time, so two rooms are
            // unlikely to share a name. The name players see is the "name" custom property
            // instead.
            var roomName = UnityEngine.Random.Range(0, 1000000) + " " + DateTime.Now.ToFileTime();
            Debug.Log(roomName);
            PhotonNetwork.CreateRoom(roomName, roomOptions, null, null);
            // inRoom only becomes true when Photon confirms the join in OnJoinedRoom.
            inRoom = false;
        }

        public void CreateSinglePlayerRoom(string name)
        {
            // Offline mode lets Photon create the room locally without a server connection.
            PhotonNetwork.OfflineMode = true;
            RoomOptions roomOptions = new RoomOptions() { MaxPlayers = 5 };

            PhotonNetwork.CreateRoom(name, roomOptions, null, null);
            inRoom = false;
        }

        public override void OnJoinedRoom()
        {
            Debug.Log("JOINOU!");
            inRoom = true;
        }

        public override void OnConnectedToMaster()
        {
            Debug.LogWarning("WAVEIGL - Olha quem chegou! - connect");

            PhotonNetwork.JoinLobby();
        }

        public override void OnJoinedLobby()
        {
            Debug.LogWarning("WAVEIGL - Olha quem chegou!");
        }

        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            // Updates that arrive within roomRefreshRate seconds of lastRoomUpdate are dropped.
            if (Time.time > lastRoomUpdate + roomRefreshRate)
            {
                StartCoroutine(UpdateRoomRoutine(roomList));
            }
        }

        public void JoinRoom(string roomName)
        {
            PhotonNetwork.JoinRoom(roomName);
        }

        /// <summary>
        /// For each index from 0 to 99, one per frame, fills UI entry i from room i. When roomList
        /// has no room i, or anything else throws, the catch hides entry i. For example, with 3
        /// rooms, entries 0 to 2 are shown and entries 3 onward are hidden over the following
        /// frames.
        /// </summary>
        public IEnumerator UpdateRoomRoutine(List<RoomInfo> roomList)
        {
            var i = 0;

            Debug.LogWarning("UPDAITOU!");

            while (i < 100)
            {
                try
                {
                    var room = gameRooms[i];

                    var roomInfo = roomList[i];

                    room.gameObject.SetActive(true);

                    // Default shown when the room has no description property.
                    var description = "Mists of Noyah Match";

                    if (roomInfo.CustomProperties.ContainsKey("description"))
                        description = (string)roomInfo.CustomProperties["description"];

                    var name = "Mists of Noyah Game Room";

                    if (roomInfo.CustomProperties.ContainsKey("name"))
                        name = (string)roomInfo.CustomProperties["name"];

                    // Keeps Photon's generated room name for joining, while the display name comes
                    // from the custom property.
                    room.realName = roomInfo.Name;

                    room.LoadInfo(name, description,
                       roomInfo.PlayerCount, roomInfo.MaxPlayers);
                }
                catch (Exception e)
                {
                    gameRooms[i].gameObject.SetActive(false);
                }

                // Yielding spreads the 100 entries over 100 frames.
                yield return null;
                i++;
            }
        }
    }
}
