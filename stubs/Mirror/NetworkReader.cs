// Stand-in for Mirror's NetworkReader: reads back what NetworkWriter wrote, failing past the end as Mirror does.
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public class NetworkReader
    {
        readonly ArraySegment<byte> buffer;
        public int Position;

        public NetworkReader(byte[] bytes) { buffer = new ArraySegment<byte>(bytes); }
        public NetworkReader(ArraySegment<byte> segment) { buffer = segment; }

        public int Length => buffer.Count;
        public int Remaining => Length - Position;

        internal byte Take()
        {
            if (Position + 1 > buffer.Count) throw new EndOfStreamException("ReadByte out of range: " + ToString());
            return buffer.Array[buffer.Offset + Position++];
        }

        public ArraySegment<byte> ReadBytesSegment(int count)
        {
            if (count < 0 || Position + count > buffer.Count)
                throw new EndOfStreamException("ReadBytesSegment can't read " + count + " bytes because it would read past the end of the stream. " + ToString());
            var result = new ArraySegment<byte>(buffer.Array, buffer.Offset + Position, count);
            Position += count;
            return result;
        }

        public byte[] ReadBytes(byte[] bytes, int count)
        {
            var segment = ReadBytesSegment(count);
            // Mirror throws EndOfStreamException when count exceeds bytes.Length, while here the
            // copy fails with the runtime's own argument exception instead.
            Buffer.BlockCopy(segment.Array, segment.Offset, bytes, 0, count);
            return bytes;
        }

        public T Read<T>()
        {
            Weaver.EnsureLoaded();
            var read = Reader<T>.read;
            if (read == null) throw new InvalidOperationException("No reader found for " + typeof(T) + ".");
            return read(this);
        }

        public override string ToString() => "NetworkReader pos=" + Position + " len=" + Length;
    }

    /// <summary>The reader the weaver registered for each type.</summary>
    public static class Reader<T>
    {
        public static Func<NetworkReader, T> read;
    }

    public static partial class NetworkReaderExtensions
    {
        static readonly UTF8Encoding encoding = new UTF8Encoding(false, true);

        public static byte ReadByte(this NetworkReader reader) => reader.Take();
        public static sbyte ReadSByte(this NetworkReader reader) => (sbyte)reader.Take();
        public static char ReadChar(this NetworkReader reader) => (char)reader.ReadUShort();
        public static bool ReadBool(this NetworkReader reader) => reader.Take() != 0;
        public static ushort ReadUShort(this NetworkReader reader) => (ushort)(reader.Take() | (reader.Take() << 8));
        public static short ReadShort(this NetworkReader reader) => (short)reader.ReadUShort();
        public static uint ReadUInt(this NetworkReader reader)
        {
            uint value = 0;
            for (int i = 0; i < 4; i++) value |= (uint)reader.Take() << (8 * i);
            return value;
        }
        public static int ReadInt(this NetworkReader reader) => (int)reader.ReadUInt();
        public static ulong ReadULong(this NetworkReader reader)
        {
            ulong value = 0;
            for (int i = 0; i < 8; i++) value |= (ulong)reader.Take() << (8 * i);
            return value;
        }
        public static long ReadLong(this NetworkReader reader) => (long)reader.ReadULong();
        public static float ReadFloat(this NetworkReader reader) => BitConverter.Int32BitsToSingle(reader.ReadInt());
        public static double ReadDouble(this NetworkReader reader) => BitConverter.Int64BitsToDouble(reader.ReadLong());
        public static decimal ReadDecimal(this NetworkReader reader)
        {
            var parts = new int[4];
            for (int i = 0; i < 4; i++) parts[i] = reader.ReadInt();
            return new decimal(parts);
        }

        public static string ReadString(this NetworkReader reader)
        {
            ushort size = reader.ReadUShort();
            if (size == 0) return null;
            // Mirror also throws when a string is longer than its maximum string length, while
            // this stub reads any size the ushort allows, up to 65534 bytes.
            var data = reader.ReadBytesSegment(size - 1);
            return encoding.GetString(data.Array, data.Offset, data.Count);
        }

        public static byte[] ReadBytesAndSize(this NetworkReader reader)
        {
            uint count = reader.ReadUInt();
            return count == 0 ? null : reader.ReadBytes(new byte[checked((int)(count - 1u))], checked((int)(count - 1u)));
        }

        public static ArraySegment<byte> ReadBytesAndSizeSegment(this NetworkReader reader)
        {
            uint count = reader.ReadUInt();
            return count == 0 ? default : reader.ReadBytesSegment(checked((int)(count - 1u)));
        }

        public static Vector2 ReadVector2(this NetworkReader reader) => new Vector2(reader.ReadFloat(), reader.ReadFloat());
        public static Vector3 ReadVector3(this NetworkReader reader) => new Vector3(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Vector4 ReadVector4(this NetworkReader reader) => new Vector4(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Color ReadColor(this NetworkReader reader) => new Color(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Color32 ReadColor32(this NetworkReader reader) => new Color32(reader.Take(), reader.Take(), reader.Take(), reader.Take());
        public static Quaternion ReadQuaternion(this NetworkReader reader) => new Quaternion(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());

        public static Guid ReadGuid(this NetworkReader reader)
        {
            var bytes = new byte[16];
            return new Guid(reader.ReadBytes(bytes, 16));
        }

        /// <summary>Finds the spawned object by its netId; null for 0 or an object no longer spawned.</summary>
        public static NetworkIdentity ReadNetworkIdentity(this NetworkReader reader)
        {
            uint netId = reader.ReadUInt();
            if (netId == 0) return null;
            NetworkIdentity.spawned.TryGetValue(netId, out var identity);
            return identity;
        }

        public static NetworkBehaviour ReadNetworkBehaviour(this NetworkReader reader)
        {
            var identity = reader.ReadNetworkIdentity();
            if (identity == null) return null;
            byte index = reader.ReadByte();
            var behaviours = identity.NetworkBehaviours;
            return index < behaviours.Length ? behaviours[index] : null;
        }

        public static NetworkBehaviour.NetworkBehaviourSyncVar ReadNetworkBehaviourSyncVar(this NetworkReader reader)
        {
            uint netId = reader.ReadUInt();
            byte index = netId != 0 ? reader.ReadByte() : (byte)0;
            return new NetworkBehaviour.NetworkBehaviourSyncVar(netId, index);
        }

        public static Transform ReadTransform(this NetworkReader reader) => reader.ReadNetworkIdentity()?.transform;
        public static GameObject ReadGameObject(this NetworkReader reader) => reader.ReadNetworkIdentity()?.gameObject;

        public static Uri ReadUri(this NetworkReader reader)
        {
            string text = reader.ReadString();
            return string.IsNullOrEmpty(text) ? null : new Uri(text);
        }
    }

    /// <summary>The weaver's output registers its readers and writers when the game loads; this runs that
    /// registration once, before the first message is packed.</summary>
    static class Weaver
    {
        static bool loaded;

        internal static void EnsureLoaded()
        {
            if (loaded) return;
            loaded = true;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var generated = assembly.GetType("Mirror.GeneratedNetworkCode", false);
                generated?.GetMethod("InitReadWriters")?.Invoke(null, null);
            }
        }
    }
}
