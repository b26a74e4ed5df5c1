// Stand-in for Mirror's NetworkIdentity: the netId given on spawn, the spawned registry, ownership and the host's view of an object.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        /// <summary>Every spawned object by netId (server and host client share it).</summary>
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        static uint nextNetworkId = 1;

        public uint netId { get; internal set; }
        /// <summary>Not 0 for an object the scene holds, as the editor numbers each identity saved in a scene; a copy made by
        /// Instantiate has 0, as a prefab's copy has.</summary>
        internal ulong sceneId = 1;
        /// <summary>The connection that owns this object on the server, if any.</summary>
        public NetworkConnectionToClient connectionToClient { get; internal set; }

        /// <summary>Host mode: server and client are this process.</summary>
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkClient.active;
        public bool isLocalPlayer => NetworkClient.localPlayer == this;
        /// <summary>True when the host's own client owns this object (its player, or what was spawned for it).</summary>
        public bool hasAuthority => connectionToClient != null && connectionToClient == NetworkServer.localConnection;

        /// <summary>The connections that see this object: every ready client, as no interest management runs.</summary>
        public Dictionary<int, NetworkConnection> observers
        {
            get
            {
                var result = new Dictionary<int, NetworkConnection>();
                if (netId == 0) return result;
                foreach (var pair in NetworkServer.connections)
                    if (pair.Value.isReady) result[pair.Key] = pair.Value;
                return result;
            }
        }

        internal NetworkBehaviour[] NetworkBehaviours => GetComponents<NetworkBehaviour>();

        internal static uint GetNextNetworkId() => nextNetworkId++;

        internal override void Cloned() => sceneId = 0;

        internal void Reset()
        {
            netId = 0;
            connectionToClient = null;
        }

        void OnDestroy()
        {
            if (netId != 0 && spawned.TryGetValue(netId, out var identity) && identity == this) spawned.Remove(netId);
            connectionToClient?.clientOwnedObjects.Remove(this);
            if (NetworkClient.localPlayer == this) NetworkClient.localPlayer = null;
        }
    }
}
