// Stand-in for Photon PUN: offline mode, or online against a Photon server played in-process (its rooms); one local player who is master client, views owned by it, RPCs run on it by name, callbacks answered at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using Player = Photon.Realtime.Player;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public enum RpcTarget { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public struct PhotonMessageInfo
    {
        public readonly Player Sender;
        public readonly PhotonView photonView;
        public PhotonMessageInfo(Player player, PhotonView view) { Sender = player; photonView = view; }
    }

    /// <summary>The values a view writes for others, read back in the same order.</summary>
    public class PhotonStream
    {
        readonly Queue<object> data = new Queue<object>();
        public bool IsWriting { get; private set; }

        public PhotonStream(bool write) { IsWriting = write; }

        public void SendNext(object obj)
        {
            if (!IsWriting) { Debug.LogError("Error: you cannot write/send to a stream that is in read mode!"); return; }
            data.Enqueue(obj);
        }

        public object ReceiveNext()
        {
            if (IsWriting) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
            return data.Dequeue();
        }
    }

    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
        public bool StartInOfflineMode;
    }

    public class PhotonView : MonoBehaviour
    {
        static int lastViewId;
        int viewId;

        public int ViewID
        {
            get => viewId;
            set { viewId = value; if (value != 0) PhotonNetwork.views[value] = this; }
        }
        /// <summary>The only player is the local one, so it owns every view.</summary>
        public bool IsMine => PhotonNetwork.OfflineMode || PhotonNetwork.InRoom;

        void Awake()
        {
            if (viewId == 0) ViewID = ++lastViewId;
        }

        void OnDestroy()
        {
            if (viewId != 0 && PhotonNetwork.views.TryGetValue(viewId, out var view) && view == this) PhotonNetwork.views.Remove(viewId);
        }

        public static PhotonView Get(Component component) => component == null ? null : component.GetComponentInParent<PhotonView>();
        public static PhotonView Get(GameObject gameObj) => gameObj == null ? null : gameObj.GetComponentInParent<PhotonView>();

        /// <summary>Runs the [PunRPC] method of that name on this object's scripts when the target includes the local player; "Others" reach nobody, as no other player is in the room.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (!PhotonNetwork.OfflineMode && !PhotonNetwork.InRoom)
            {
                Debug.LogError("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
                return;
            }
            if (target == RpcTarget.Others || target == RpcTarget.OthersBuffered) return;
            ExecuteRpc(methodName, parameters ?? new object[0]);
        }

        void ExecuteRpc(string methodName, object[] parameters)
        {
            int found = 0;
            foreach (var script in GetComponents<MonoBehaviour>())
            {
                if (script == null || !script.enabled && !(script is PhotonView)) continue;
                for (var type = script.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true)) continue;
                        var args = Arguments(method.GetParameters(), parameters);
                        if (args == null) continue;
                        found++;
                        var result = method.Invoke(script, args);
                        if (result is System.Collections.IEnumerator routine) script.StartCoroutine(routine);
                    }
                }
            }
            if (found == 0)
                Debug.LogError("PhotonView with ID " + ViewID + " has no (non-static) method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + string.Join(", ", parameters.Select(p => p?.GetType().Name ?? "null")));
        }

        /// <summary>Matches the sent values to the parameters; a last PhotonMessageInfo parameter is filled in.</summary>
        object[] Arguments(ParameterInfo[] formal, object[] sent)
        {
            bool withInfo = formal.Length == sent.Length + 1 && formal[formal.Length - 1].ParameterType == typeof(PhotonMessageInfo);
            if (formal.Length != sent.Length && !withInfo) return null;
            var args = new object[formal.Length];
            for (int i = 0; i < sent.Length; i++)
            {
                var type = formal[i].ParameterType;
                if (sent[i] == null ? type.IsValueType : !type.IsInstanceOfType(sent[i])) return null;
                args[i] = sent[i];
            }
            if (withInfo) args[formal.Length - 1] = new PhotonMessageInfo(PhotonNetwork.LocalPlayer, this);
            return args;
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        PhotonView pvCache;
        public PhotonView photonView
        {
            get
            {
                if (pvCache == null) pvCache = PhotonView.Get(this);
                return pvCache;
            }
        }
    }

    /// <summary>Receives Photon's callbacks while enabled.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
    }

    /// <summary>The Photon server's part, in-process: the rooms of the master server, each kept while a player is in it.</summary>
    static class PhotonServer
    {
        public const short GameDoesNotExist = 32758, GameIdAlreadyExists = 32766, GameFull = 32765, GameClosed = 32764;
        internal static readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();

        /// <summary>Why the player can't join the room of that name (0: it can).</summary>
        internal static short CanJoin(string name)
        {
            if (name == null || !Rooms.TryGetValue(name, out var room)) return GameDoesNotExist;
            if (!room.IsOpen) return GameClosed;
            return room.MaxPlayers != 0 && room.PlayerCount >= room.MaxPlayers ? GameFull : (short)0;
        }

        /// <summary>The player leaves the room; the server drops a room that no one is left in.</summary>
        internal static void Leave(Room room)
        {
            if (room == null || !Rooms.TryGetValue(room.Name, out var kept) || kept != room) return;
            room.PlayerLeft();
            if (room.PlayerCount == 0) Rooms.Remove(room.Name);
        }

        internal static List<RoomInfo> Listed() => Rooms.Values.Where(r => r.IsOpen).Cast<RoomInfo>().ToList();
    }

    public static class PhotonNetwork
    {
        internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
        /// <summary>The player starts online and disconnected, as PUN does, until the game connects or sets offline mode.</summary>
        static bool offlineMode;
        /// <summary>Connected to the (in-process) master server.</summary>
        static bool online;
        static bool inLobby;

        public static ServerSettings PhotonServerSettings { get; } = new ServerSettings();
        public static string GameVersion { get; set; }
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static Player LocalPlayer { get; } = new Player("", 1);
        public static Room CurrentRoom { get; private set; }
        public static bool InRoom => CurrentRoom != null;
        public static bool IsConnected => offlineMode || online;
        public static bool IsMasterClient => offlineMode || (CurrentRoom != null && CurrentRoom.MasterClientId == LocalPlayer.ActorNumber);
        /// <summary>No name server is reached, so no region was picked.</summary>
        public static string CloudRegion => null;

        /// <summary>Switching offline on "connects" at once, as PUN does.</summary>
        public static bool OfflineMode
        {
            get => offlineMode;
            set
            {
                if (value == offlineMode) return;
                offlineMode = value;
                LeaveServer();
                if (value) Callbacks(c => c.OnConnectedToMaster());
            }
        }

        /// <summary>Round trip to the server in ms; with no server there is no trip to time.</summary>
        public static int GetPing() => 0;

        /// <summary>Connects to the master server (or, with settings that start offline, goes offline).</summary>
        public static bool ConnectUsingSettings()
        {
            if (PhotonServerSettings.StartInOfflineMode)
            {
                OfflineMode = true;
                return true;
            }
            if (offlineMode)
            {
                Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
                OfflineMode = false;
            }
            if (online)
            {
                Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'.");
                return false;
            }
            online = true;
            Callbacks(c => c.OnConnectedToMaster());
            return true;
        }

        public static void Disconnect()
        {
            if (!offlineMode && !online) return;
            offlineMode = false;
            LeaveServer();
            Callbacks(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
        }

        /// <summary>Leaves the room (on the server too) and the connection.</summary>
        static void LeaveServer()
        {
            if (online) PhotonServer.Leave(CurrentRoom);
            online = false;
            CurrentRoom = null;
            inLobby = false;
        }

        public static bool JoinLobby()
        {
            if (!IsConnected || InRoom) { Debug.LogError("JoinLobby() failed. Can only join a lobby when connected to the Master Server."); return false; }
            inLobby = true;
            Callbacks(c => c.OnJoinedLobby());
            Callbacks(c => c.OnRoomListUpdate(offlineMode ? new List<RoomInfo>() : PhotonServer.Listed()));
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null, string[] expectedUsers = null)
        {
            if (!IsConnected || InRoom)
            {
                Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
                return false;
            }
            roomName = roomName ?? Guid.NewGuid().ToString();
            if (online && PhotonServer.Rooms.ContainsKey(roomName))
            {
                Debug.LogWarning("CreateRoom failed: a game with the name " + roomName + " already exists (" + PhotonServer.GameIdAlreadyExists + ").");
                return true;
            }
            EnterRoom(roomName, roomOptions, true);
            return true;
        }

        public static bool JoinRoom(string roomName, string[] expectedUsers = null)
        {
            if (!IsConnected || InRoom)
            {
                Debug.LogError("JoinRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
                return false;
            }
            short refused = online ? PhotonServer.CanJoin(roomName) : (short)0;
            if (refused != 0)
            {
                Callbacks(c => c.OnJoinRoomFailed(refused, refused == PhotonServer.GameDoesNotExist ? "Game does not exist" : "Game closed or full"));
                return true;
            }
            EnterRoom(roomName, null, false);
            return true;
        }

        /// <summary>Offline, a room of the player's own; online, the server's room of that name, made by a create.</summary>
        static void EnterRoom(string roomName, RoomOptions options, bool createdRoom)
        {
            inLobby = false;
            if (!online) CurrentRoom = new Room(roomName, options, LocalPlayer);
            else if (createdRoom) PhotonServer.Rooms[roomName] = CurrentRoom = new Room(roomName, options, LocalPlayer);
            else (CurrentRoom = PhotonServer.Rooms[roomName]).PlayerJoined();
            if (createdRoom) Callbacks(c => c.OnCreatedRoom());
            Callbacks(c => c.OnJoinedRoom());
        }

        /// <summary>Instantiates the prefab registered under that name; the copy's views belong to the local player.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!InRoom) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + (offlineMode ? "offline" : "disconnected")); return null; }
            var prefab = PrefabPool.Find(prefabName);
            if (prefab == null) { Debug.LogError("DefaultPool failed to load \"" + prefabName + "\". Make sure it's in a \"Resources\" folder. Or use a custom IPunPrefabPool."); return null; }
            return UnityEngine.Object.Instantiate(prefab, position, rotation);
        }

        /// <summary>Removes the object on every client in the room: this process holds the only one.</summary>
        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);

        /// <summary>PUN's DefaultPool: a prefab is loaded from Resources by its name, then cached.</summary>
        static class PrefabPool
        {
            static readonly Dictionary<string, GameObject> ResourceCache = new Dictionary<string, GameObject>();
            internal static GameObject Find(string name)
            {
                if (ResourceCache.TryGetValue(name, out var prefab) && prefab != null) return prefab;
                prefab = Resources.Load<GameObject>(name);
                if (prefab != null) ResourceCache[name] = prefab;
                return prefab;
            }
        }

        static void Callbacks(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (var target in UnityEngine.Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
                if (target != null && target.enabled) call(target);
        }
    }
}

namespace Photon.Pun.UtilityScripts
{
    /// <summary>PUN's score helper: a player's score is its "score" property.</summary>
    public static class ScoreExtensions
    {
        const string ScoreProp = "score";

        public static void SetScore(this Player player, int newScore)
        {
            var score = new Hashtable();
            score[ScoreProp] = newScore;
            player.SetCustomProperties(score);
        }
    }
}

namespace Photon.Pun.Demo.PunBasics
{
    // The game imports this demo namespace without using a type from it.
    internal static class DemoNamespace { }
}
