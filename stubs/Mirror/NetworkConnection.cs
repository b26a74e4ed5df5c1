// Stand-in for Mirror's connections: in host mode the server's connection to the local client and the client's to the server, each delivering packed messages to the other side's handlers.
using System;
using System.Collections.Generic;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        public readonly int connectionId;
        public bool isAuthenticated;
        public bool isReady;
        public NetworkIdentity identity { get; internal set; }
        public virtual string address => "localhost";

        protected NetworkConnection(int connectionId) { this.connectionId = connectionId; }

        public void Send<T>(T message, int channelId = Channels.Reliable) where T : NetworkMessage
        {
            var writer = new NetworkWriter();
            MessagePacking.Pack(message, writer);
            Deliver(writer.ToArraySegment());
        }

        internal abstract void Deliver(ArraySegment<byte> data);
        public abstract void Disconnect();

        public override string ToString() => "connection(" + connectionId + ")";
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
        public NetworkConnectionToClient(int networkConnectionId) : base(networkConnectionId) { }

        /// <summary>The objects this client owns.</summary>
        internal readonly HashSet<NetworkIdentity> clientOwnedObjects = new HashSet<NetworkIdentity>();

        internal override void Deliver(ArraySegment<byte> data) => NetworkClient.Receive(data);
        public override void Disconnect()
        {
            isReady = false;
            NetworkServer.OnDisconnected(this);
            // The host's own client shares the process: it loses the server at the same moment.
            if (NetworkClient.connection != null) NetworkClient.OnDisconnected();
        }
    }

    public class NetworkConnectionToServer : NetworkConnection
    {
        public NetworkConnectionToServer() : base(0) { }

        internal override void Deliver(ArraySegment<byte> data) => NetworkServer.Receive(data);
        public override void Disconnect()
        {
            isReady = false;
            var onServer = NetworkServer.localConnection;
            NetworkClient.OnDisconnected();
            if (onServer != null) NetworkServer.OnDisconnected(onServer);
        }
    }
}
