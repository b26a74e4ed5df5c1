// Stand-in for Mirror's NetworkBehaviour: a script on a networked object, asking its NetworkIdentity where it runs.
using System;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity identityCache;

        /// <summary>The object's NetworkIdentity; one is added when missing, as Unity does for Mirror's RequireComponent.</summary>
        public NetworkIdentity netIdentity
        {
            get
            {
                if (identityCache == null)
                    identityCache = GetComponent<NetworkIdentity>() ?? gameObject.AddComponent<NetworkIdentity>();
                return identityCache;
            }
        }

        public bool isServer => netIdentity.isServer;
        public bool isClient => netIdentity.isClient;
        public bool isLocalPlayer => netIdentity.isLocalPlayer;
        public bool hasAuthority => netIdentity.hasAuthority;
        public uint netId => netIdentity.netId;
        public NetworkConnectionToClient connectionToClient => netIdentity.connectionToClient;

        internal int ComponentIndex => Array.IndexOf(netIdentity.NetworkBehaviours, this);

        /// <summary>A NetworkBehaviour held in a SyncVar travels as its object's netId and its index there.</summary>
        public struct NetworkBehaviourSyncVar : IEquatable<NetworkBehaviourSyncVar>
        {
            public uint netId;
            public int componentIndex;

            public NetworkBehaviourSyncVar(uint netId, int componentIndex)
            {
                this.netId = netId;
                this.componentIndex = componentIndex;
            }

            public bool Equals(NetworkBehaviourSyncVar other) => netId == other.netId && componentIndex == other.componentIndex;
            public bool Equals(uint netId, int componentIndex) => this.netId == netId && this.componentIndex == componentIndex;
            public override string ToString() => "[netId:" + netId + " compIndex:" + componentIndex + "]";
        }
    }
}
