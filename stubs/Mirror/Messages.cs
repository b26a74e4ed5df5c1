// Stand-in for Mirror's messages: the NetworkMessage marker, the built-in messages, and packing a message as its id and fields.
using System;

namespace Mirror
{
    public interface NetworkMessage { }

    public struct ReadyMessage : NetworkMessage { }
    public struct NotReadyMessage : NetworkMessage { }
    public struct AddPlayerMessage : NetworkMessage { }

    public enum SceneOperation : byte { Normal, LoadAdditive, UnloadAdditive }

    public struct SceneMessage : NetworkMessage
    {
        public string sceneName;
        public SceneOperation sceneOperation;
        public bool customHandling;
    }

    public struct CommandMessage : NetworkMessage
    {
        public uint netId;
        public int componentIndex;
        public int functionHash;
        public ArraySegment<byte> payload;
    }

    public struct RpcMessage : NetworkMessage
    {
        public uint netId;
        public int componentIndex;
        public int functionHash;
        public ArraySegment<byte> payload;
    }

    public struct SpawnMessage : NetworkMessage
    {
        public uint netId;
        public bool isLocalPlayer;
        public bool isOwner;
        public ulong sceneId;
        public Guid assetId;
        public UnityEngine.Vector3 position;
        public UnityEngine.Quaternion rotation;
        public UnityEngine.Vector3 scale;
        public ArraySegment<byte> payload;
    }

    public struct ObjectSpawnStartedMessage : NetworkMessage { }
    public struct ObjectSpawnFinishedMessage : NetworkMessage { }
    public struct ObjectDestroyMessage : NetworkMessage { public uint netId; }
    public struct ObjectHideMessage : NetworkMessage { public uint netId; }
    public struct EntityStateMessage : NetworkMessage { public uint netId; public ArraySegment<byte> payload; }
    public struct NetworkPingMessage : NetworkMessage { public double clientTime; }
    public struct NetworkPongMessage : NetworkMessage { public double clientTime; public double serverTime; }

    /// <summary>A message travels as a ushort id (a stable hash of its type's full name) and then its fields.</summary>
    internal static class MessagePacking
    {
        internal static ushort GetId<T>() => GetId(typeof(T));

        internal static ushort GetId(Type type)
        {
            // FNV-1a over the name, so every process gives a type the same id.
            uint hash = 2166136261;
            foreach (char c in type.FullName)
            {
                hash ^= c;
                hash *= 16777619;
            }
            return (ushort)(hash ^ (hash >> 16));
        }

        internal static void Pack<T>(T message, NetworkWriter writer)
        {
            writer.WriteUShort(GetId<T>());
            writer.Write(message);
        }
    }

    /// <summary>The handlers one side (server or client) registered, by message id.</summary>
    internal class MessageHandlers
    {
        readonly System.Collections.Generic.Dictionary<ushort, Action<NetworkConnection, NetworkReader>> handlers
            = new System.Collections.Generic.Dictionary<ushort, Action<NetworkConnection, NetworkReader>>();
        readonly string side;

        public MessageHandlers(string side) { this.side = side; }

        public void Register<T>(Action<NetworkConnection, T> handler, bool requireAuthentication)
        {
            ushort id = MessagePacking.GetId<T>();
            if (handlers.ContainsKey(id))
                UnityEngine.Debug.LogWarning(side + ".RegisterHandler replacing handler for " + typeof(T).FullName + ", id=" + id + ". If replacement is intentional, use ReplaceHandler instead to avoid this warning.");
            // A message that fails to read throws out of this wrapper to whoever called Dispatch,
            // while Mirror's wrapper catches that, logs it and disconnects the connection.
            handlers[id] = (conn, reader) =>
            {
                if (requireAuthentication && !conn.isAuthenticated)
                {
                    UnityEngine.Debug.LogWarning("Closing connection: " + conn + ". Received message " + typeof(T) + " that required authentication, but the user has not authenticated yet");
                    conn.Disconnect();
                    return;
                }
                handler(conn, reader.Read<T>());
            };
        }

        public bool Unregister<T>() => handlers.Remove(MessagePacking.GetId<T>());
        public void Clear() => handlers.Clear();

        /// <summary>Reads the id and hands the rest to the handler of that id.</summary>
        public bool Dispatch(NetworkConnection conn, ArraySegment<byte> data)
        {
            var reader = new NetworkReader(data);
            ushort id = reader.ReadUShort();
            if (handlers.TryGetValue(id, out var handler))
            {
                handler(conn, reader);
                return true;
            }
            UnityEngine.Debug.Log(side + ": unknown message id: " + id + " for connection: " + conn + ". This can happen if no handler was registered for this message.");
            return false;
        }
    }
}
