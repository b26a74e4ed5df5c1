// Stand-in for Mirror's NetworkClient: the client half of this process; it reaches a server only when one runs here (host mode).
using System;
using UnityEngine;

namespace Mirror
{
    public static class NetworkClient
    {
        static readonly MessageHandlers handlers = new MessageHandlers("NetworkClient");

        public static NetworkConnection connection { get; private set; }
        public static NetworkIdentity localPlayer { get; internal set; }
        public static bool active => connection != null;
        internal static bool isConnected { get; private set; }
        public static bool ready => connection != null && connection.isReady;

        internal static Action OnConnectedEvent;
        internal static Action OnDisconnectedEvent;

        public static void RegisterHandler<T>(Action<T> handler, bool requireAuthentication = true) where T : NetworkMessage
            => handlers.Register<T>((conn, msg) => handler(msg), requireAuthentication);

        internal static void Receive(ArraySegment<byte> data)
        {
            if (connection != null) handlers.Dispatch(connection, data);
        }

        /// <summary>Connects to the server running in this process: both ends of the pair are made here, and the server learns of its new client.</summary>
        internal static void ConnectHost()
        {
            connection = new NetworkConnectionToServer { isAuthenticated = true };
            NetworkServer.SetLocalConnection(new NetworkConnectionToClient(0) { isAuthenticated = true });
        }

        /// <summary>The client side learns it is connected (Mirror delivers this one update after ConnectHost).</summary>
        internal static void ConnectLocalServer()
        {
            if (connection == null || isConnected) return;
            isConnected = true;
            OnConnectedEvent?.Invoke();
        }

        /// <summary>A client without a server in this process: no peer is reachable, so the attempt ends in a disconnect.</summary>
        internal static void ConnectRemote(string address)
        {
            Debug.LogWarning("NetworkClient: no server answers at " + address + ".");
            connection = new NetworkConnectionToServer();
            OnDisconnected();
        }

        internal static bool Ready()
        {
            if (ready) { Debug.LogError("NetworkClient is already ready. It shouldn't be called twice."); return false; }
            if (connection == null) { Debug.LogError("Ready() called with invalid connection object: conn=null"); return false; }
            connection.isReady = true;
            connection.Send(new ReadyMessage());
            return true;
        }

        internal static bool AddPlayer()
        {
            if (connection == null) { Debug.LogError("AddPlayer requires a valid NetworkClient.connection."); return false; }
            if (!connection.isReady) { Debug.LogError("AddPlayer requires a ready NetworkClient."); return false; }
            if (connection.identity != null) { Debug.LogError("NetworkClient.AddPlayer: a PlayerController was already added. Did you call AddPlayer twice?"); return false; }
            connection.Send(new AddPlayerMessage());
            return true;
        }

        internal static void OnDisconnected()
        {
            if (connection == null) return;
            isConnected = false;
            OnDisconnectedEvent?.Invoke();
        }

        internal static void Disconnect()
        {
            if (connection == null) return;
            if (isConnected) connection.Disconnect();
        }

        internal static void Shutdown()
        {
            handlers.Clear();
            connection = null;
            localPlayer = null;
            isConnected = false;
            OnConnectedEvent = null;
            OnDisconnectedEvent = null;
        }
    }
}
