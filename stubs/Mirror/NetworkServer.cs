// Stand-in for Mirror's NetworkServer: in host mode, the server half of this process: connections, spawning, destroying and message handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        static readonly MessageHandlers handlers = new MessageHandlers("NetworkServer");

        public static bool active { get; private set; }
        internal static int maxConnections;
        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        /// <summary>The host's own client, as the server sees it.</summary>
        public static NetworkConnectionToClient localConnection { get; private set; }

        internal static Action<NetworkConnectionToClient> OnConnectedEvent;
        internal static Action<NetworkConnectionToClient> OnDisconnectedEvent;

        /// <summary>
        /// Listen only records the limit and registers the ready handler. Unlike Mirror's Listen,
        /// it starts no transport server, so the host's local connection is the only one that ever
        /// joins.
        /// </summary>
        internal static void Listen(int maxConns)
        {
            maxConnections = maxConns;
            if (active) return;
            active = true;
            handlers.Register<ReadyMessage>((conn, msg) => SetClientReady(conn), true);
        }

        public static void RegisterHandler<T>(Action<NetworkConnection, T> handler, bool requireAuthentication = true) where T : NetworkMessage
            => handlers.Register(handler, requireAuthentication);

        internal static void RegisterAddPlayer(Action<NetworkConnectionToClient> onAddPlayer)
            => handlers.Register<AddPlayerMessage>((conn, msg) => onAddPlayer((NetworkConnectionToClient)conn), true);

        internal static void Receive(ArraySegment<byte> data)
        {
            if (localConnection != null) handlers.Dispatch(localConnection, data);
        }

        /// <summary>Accepts the host's client as connection 0.</summary>
        internal static void SetLocalConnection(NetworkConnectionToClient conn)
        {
            if (localConnection != null) { Debug.LogError("Local Connection already exists"); return; }
            localConnection = conn;
            connections[conn.connectionId] = conn;
            OnConnectedEvent?.Invoke(conn);
        }

        internal static void OnDisconnected(NetworkConnectionToClient conn)
        {
            if (!connections.Remove(conn.connectionId)) return;
            if (conn == localConnection) localConnection = null;
            OnDisconnectedEvent?.Invoke(conn);
        }

        /// <summary>
        /// Only the ready flag is set here. Mirror's SetClientReady also spawns the server's
        /// observed objects for the connection that just became ready.
        /// </summary>
        internal static void SetClientReady(NetworkConnection conn)
        {
            conn.isReady = true;
        }

        public static void SendToAll<T>(T message, int channelId = Channels.Reliable, bool sendToReadyOnly = false) where T : NetworkMessage
        {
            if (!active) { Debug.LogWarning("Can not send using NetworkServer.SendToAll<T>(T msg) because NetworkServer is not active"); return; }
            foreach (var conn in connections.Values.ToArray())
                if (!sendToReadyOnly || conn.isReady) conn.Send(message, channelId);
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player)
        {
            var identity = IdentityOf(player);
            if (identity == null)
            {
                Debug.LogWarning("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            if (conn.identity != null)
            {
                Debug.Log("AddPlayer: player object already exists");
                return false;
            }
            conn.identity = identity;
            var toClient = (NetworkConnectionToClient)conn;
            SetOwner(identity, toClient);
            if (!conn.isReady) SetClientReady(conn);
            // The host's client gets its local player in the same step.
            if (toClient == localConnection)
            {
                NetworkClient.localPlayer = identity;
                if (NetworkClient.connection != null) NetworkClient.connection.identity = identity;
            }
            SpawnObject(player, toClient);
            return true;
        }

        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
            => SpawnObject(obj, ownerConnection as NetworkConnectionToClient);

        /// <summary>
        /// The stub only activates the object, assigns its owner, hands out a netId and registers
        /// it. Mirror's spawn also runs the object's server start callbacks and sends spawn
        /// messages to observing clients, and neither happens here.
        /// </summary>
        static void SpawnObject(GameObject obj, NetworkConnectionToClient owner)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            var identity = IdentityOf(obj);
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            if (!obj.activeSelf) obj.SetActive(true);
            if (owner != null) SetOwner(identity, owner);
            if (identity.netId != 0 && spawned(identity)) return;
            identity.netId = NetworkIdentity.GetNextNetworkId();
            NetworkIdentity.spawned[identity.netId] = identity;
        }

        static bool spawned(NetworkIdentity identity)
            => NetworkIdentity.spawned.TryGetValue(identity.netId, out var known) && known == identity;

        static void SetOwner(NetworkIdentity identity, NetworkConnectionToClient owner)
        {
            identity.connectionToClient?.clientOwnedObjects.Remove(identity);
            identity.connectionToClient = owner;
            owner.clientOwnedObjects.Add(identity);
        }

        /// <summary>Spawns every scene object with a NetworkIdentity (or a NetworkBehaviour, which requires one) that has no netId yet,
        /// activating those the scene holds inactive until the server starts; prefabs (NotEditable, HideAndDontSave) and copies made
        /// by Instantiate (sceneId 0) are not scene objects.</summary>
        internal static void SpawnObjects()
        {
            var identities = UnityEngine.Object.FindObjectsOfType<NetworkIdentity>(true)
                .Concat(UnityEngine.Object.FindObjectsOfType<NetworkBehaviour>(true).Select(b => b.netIdentity))
                .Distinct()
                .Where(i => i.sceneId != 0 && i.gameObject.hideFlags != HideFlags.NotEditable && i.gameObject.hideFlags != HideFlags.HideAndDontSave)
                .ToArray();
            foreach (var identity in identities)
                if (identity.netId == 0) SpawnObject(identity.gameObject, null);
        }

        /// <summary>
        /// Unlike Mirror, no destroy message reaches any client. The object only leaves the spawned
        /// registry and is reset before Unity destroys it.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            var identity = IdentityOf(obj);
            if (identity == null)
            {
                Debug.LogWarning("GameObject " + obj.name + " doesn't have NetworkIdentity.");
                return;
            }
            if (identity.netId != 0 && spawned(identity)) NetworkIdentity.spawned.Remove(identity.netId);
            identity.connectionToClient?.clientOwnedObjects.Remove(identity);
            if (NetworkClient.localPlayer == identity) NetworkClient.localPlayer = null;
            identity.Reset();
            UnityEngine.Object.Destroy(obj);
        }

        /// <summary>Destroys the player and the objects the connection owns, as Mirror does when a client leaves.</summary>
        internal static void DestroyPlayerForConnection(NetworkConnection conn)
        {
            if (conn is NetworkConnectionToClient toClient)
                foreach (var owned in toClient.clientOwnedObjects.ToArray())
                    if (owned != null) Destroy(owned.gameObject);
            if (conn.identity != null)
            {
                Destroy(conn.identity.gameObject);
                conn.identity = null;
            }
        }

        public static void DisconnectAll()
        {
            foreach (var conn in connections.Values.ToArray()) conn.Disconnect();
            connections.Clear();
            localConnection = null;
        }

        /// <summary>Stops the server: connections close and the spawned registry is emptied.</summary>
        internal static void Shutdown()
        {
            if (active) DisconnectAll();
            active = false;
            handlers.Clear();
            foreach (var identity in NetworkIdentity.spawned.Values.ToArray())
                if (identity != null) identity.Reset();
            NetworkIdentity.spawned.Clear();
            OnConnectedEvent = null;
            OnDisconnectedEvent = null;
        }

        static NetworkIdentity IdentityOf(GameObject obj)
        {
            if (obj == null) return null;
            var identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null) return identity;
            var behaviour = obj.GetComponent<NetworkBehaviour>();
            return behaviour != null ? behaviour.netIdentity : null;
        }
    }
}
