// Stand-in for Mirror's NetworkWriter: a growing little-endian byte buffer, with the writers the weaver's code registers.
using System;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public class NetworkWriter
    {
        byte[] buffer = new byte[64];
        public int Position;

        public void Reset() { Position = 0; }

        internal void Ensure(int more)
        {
            if (Position + more <= buffer.Length) return;
            Array.Resize(ref buffer, Math.Max(buffer.Length * 2, Position + more));
        }

        public void WriteBytes(byte[] array, int offset, int count)
        {
            Ensure(count);
            Buffer.BlockCopy(array, offset, buffer, Position, count);
            Position += count;
        }

        internal void Put(byte value) { Ensure(1); buffer[Position++] = value; }

        internal void PutUInt64(ulong value)
        {
            Ensure(8);
            for (int i = 0; i < 8; i++) buffer[Position++] = (byte)(value >> (8 * i));
        }

        public byte[] ToArray()
        {
            var data = new byte[Position];
            Buffer.BlockCopy(buffer, 0, data, 0, Position);
            return data;
        }

        public ArraySegment<byte> ToArraySegment() => new ArraySegment<byte>(buffer, 0, Position);

        /// <summary>
        /// A type with no registered writer throws here, where Mirror logs an error and writes
        /// nothing.
        /// </summary>
        public void Write<T>(T value)
        {
            Weaver.EnsureLoaded();
            var write = Writer<T>.write;
            if (write == null) throw new InvalidOperationException("No writer found for " + typeof(T) + ".");
            write(this, value);
        }
    }

    /// <summary>The writer the weaver registered for each type.</summary>
    public static class Writer<T>
    {
        public static Action<NetworkWriter, T> write;
    }

    public static partial class NetworkWriterExtensions
    {
        static readonly UTF8Encoding encoding = new UTF8Encoding(false, true);

        public static void WriteByte(this NetworkWriter writer, byte value) => writer.Put(value);
        public static void WriteSByte(this NetworkWriter writer, sbyte value) => writer.Put((byte)value);
        public static void WriteChar(this NetworkWriter writer, char value) => writer.WriteUShort(value);
        public static void WriteBool(this NetworkWriter writer, bool value) => writer.Put((byte)(value ? 1 : 0));
        public static void WriteUShort(this NetworkWriter writer, ushort value) { writer.Put((byte)value); writer.Put((byte)(value >> 8)); }
        public static void WriteShort(this NetworkWriter writer, short value) => writer.WriteUShort((ushort)value);
        public static void WriteUInt(this NetworkWriter writer, uint value)
        {
            for (int i = 0; i < 4; i++) writer.Put((byte)(value >> (8 * i)));
        }
        public static void WriteInt(this NetworkWriter writer, int value) => writer.WriteUInt((uint)value);
        public static void WriteULong(this NetworkWriter writer, ulong value) => writer.PutUInt64(value);
        public static void WriteLong(this NetworkWriter writer, long value) => writer.PutUInt64((ulong)value);
        public static void WriteFloat(this NetworkWriter writer, float value) => writer.WriteUInt((uint)BitConverter.SingleToInt32Bits(value));
        public static void WriteDouble(this NetworkWriter writer, double value) => writer.PutUInt64((ulong)BitConverter.DoubleToInt64Bits(value));
        public static void WriteDecimal(this NetworkWriter writer, decimal value)
        {
            foreach (int part in decimal.GetBits(value)) writer.WriteInt(part);
        }

        /// <summary>Length + 1 as a ushort (0 for null), then the UTF-8 bytes.</summary>
        public static void WriteString(this NetworkWriter writer, string value)
        {
            if (value == null) { writer.WriteUShort(0); return; }
            byte[] bytes = encoding.GetBytes(value);
            if (bytes.Length >= ushort.MaxValue) throw new IndexOutOfRangeException("NetworkWriter.WriteString - Value too long: " + bytes.Length + " bytes.");
            writer.WriteUShort((ushort)(bytes.Length + 1));
            writer.WriteBytes(bytes, 0, bytes.Length);
        }

        /// <summary>Count + 1 as a uint (0 for null), then the bytes.</summary>
        public static void WriteBytesAndSize(this NetworkWriter writer, byte[] buffer)
        {
            if (buffer == null) { writer.WriteUInt(0u); return; }
            writer.WriteUInt(checked((uint)buffer.Length) + 1u);
            writer.WriteBytes(buffer, 0, buffer.Length);
        }

        public static void WriteBytesAndSizeSegment(this NetworkWriter writer, ArraySegment<byte> buffer)
        {
            if (buffer.Array == null) { writer.WriteUInt(0u); return; }
            writer.WriteUInt(checked((uint)buffer.Count) + 1u);
            writer.WriteBytes(buffer.Array, buffer.Offset, buffer.Count);
        }

        public static void WriteVector2(this NetworkWriter writer, Vector2 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); }
        public static void WriteVector3(this NetworkWriter writer, Vector3 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); }
        public static void WriteVector4(this NetworkWriter writer, Vector4 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); writer.WriteFloat(value.w); }
        public static void WriteColor(this NetworkWriter writer, Color value) { writer.WriteFloat(value.r); writer.WriteFloat(value.g); writer.WriteFloat(value.b); writer.WriteFloat(value.a); }
        public static void WriteColor32(this NetworkWriter writer, Color32 value) { writer.Put(value.r); writer.Put(value.g); writer.Put(value.b); writer.Put(value.a); }
        public static void WriteQuaternion(this NetworkWriter writer, Quaternion value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); writer.WriteFloat(value.w); }

        public static void WriteGuid(this NetworkWriter writer, Guid value)
        {
            byte[] data = value.ToByteArray();
            writer.WriteBytes(data, 0, data.Length);
        }

        /// <summary>An object travels as its netId; 0 stands for none.</summary>
        public static void WriteNetworkIdentity(this NetworkWriter writer, NetworkIdentity value)
        {
            if (value == null) { writer.WriteUInt(0); return; }
            writer.WriteUInt(value.netId);
        }

        public static void WriteNetworkBehaviour(this NetworkWriter writer, NetworkBehaviour value)
        {
            if (value == null) { writer.WriteUInt(0); return; }
            writer.WriteUInt(value.netId);
            writer.WriteByte((byte)value.ComponentIndex);
        }

        public static void WriteTransform(this NetworkWriter writer, Transform value)
            => writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());

        /// <summary>
        /// A GameObject without a NetworkIdentity is written as 0 with no log, where Mirror also
        /// logs a warning.
        /// </summary>
        public static void WriteGameObject(this NetworkWriter writer, GameObject value)
            => writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());

        public static void WriteUri(this NetworkWriter writer, Uri uri) => writer.WriteString(uri?.ToString());
    }
}
