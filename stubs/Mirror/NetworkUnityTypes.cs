// Stand-in for Mirror's readers and writers of Unity's geometry types: each value's fields in order, as floats or ints.
using UnityEngine;

namespace Mirror
{
    public static partial class NetworkWriterExtensions
    {
        public static void WriteVector2Int(this NetworkWriter writer, Vector2Int value) { writer.WriteInt(value.x); writer.WriteInt(value.y); }
        public static void WriteVector3Int(this NetworkWriter writer, Vector3Int value) { writer.WriteInt(value.x); writer.WriteInt(value.y); writer.WriteInt(value.z); }
        public static void WriteRect(this NetworkWriter writer, Rect value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.width); writer.WriteFloat(value.height); }
        public static void WritePlane(this NetworkWriter writer, Plane value) { writer.WriteVector3(value.normal); writer.WriteFloat(value.distance); }
        public static void WriteRay(this NetworkWriter writer, Ray value) { writer.WriteVector3(value.origin); writer.WriteVector3(value.direction); }
        public static void WriteMatrix4x4(this NetworkWriter writer, Matrix4x4 value)
        {
            writer.WriteFloat(value.m00); writer.WriteFloat(value.m01); writer.WriteFloat(value.m02); writer.WriteFloat(value.m03);
            writer.WriteFloat(value.m10); writer.WriteFloat(value.m11); writer.WriteFloat(value.m12); writer.WriteFloat(value.m13);
            writer.WriteFloat(value.m20); writer.WriteFloat(value.m21); writer.WriteFloat(value.m22); writer.WriteFloat(value.m23);
            writer.WriteFloat(value.m30); writer.WriteFloat(value.m31); writer.WriteFloat(value.m32); writer.WriteFloat(value.m33);
        }
    }

    public static partial class NetworkReaderExtensions
    {
        public static Vector2Int ReadVector2Int(this NetworkReader reader) => new Vector2Int(reader.ReadInt(), reader.ReadInt());
        public static Vector3Int ReadVector3Int(this NetworkReader reader) => new Vector3Int(reader.ReadInt(), reader.ReadInt(), reader.ReadInt());
        public static Rect ReadRect(this NetworkReader reader) => new Rect(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Plane ReadPlane(this NetworkReader reader) => new Plane(reader.ReadVector3(), reader.ReadFloat());
        public static Ray ReadRay(this NetworkReader reader) => new Ray(reader.ReadVector3(), reader.ReadVector3());
        public static Matrix4x4 ReadMatrix4x4(this NetworkReader reader)
        {
            var m = new Matrix4x4();
            m.m00 = reader.ReadFloat(); m.m01 = reader.ReadFloat(); m.m02 = reader.ReadFloat(); m.m03 = reader.ReadFloat();
            m.m10 = reader.ReadFloat(); m.m11 = reader.ReadFloat(); m.m12 = reader.ReadFloat(); m.m13 = reader.ReadFloat();
            m.m20 = reader.ReadFloat(); m.m21 = reader.ReadFloat(); m.m22 = reader.ReadFloat(); m.m23 = reader.ReadFloat();
            m.m30 = reader.ReadFloat(); m.m31 = reader.ReadFloat(); m.m32 = reader.ReadFloat(); m.m33 = reader.ReadFloat();
            return m;
        }
    }
}
