// Stand-in for Unity's serializer on a new component or asset: serialized fields of serializable class types, lists, arrays and strings are never null.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedDefaults
    {
        /// <summary>
        /// Fields of classes nested more than seven levels below the object stay null, where
        /// Unity's serializer goes ten levels deep.
        /// </summary>
        const int MaxDepth = 7;

        internal static void Fill(object obj) => Fill(obj, 0);

        static void Fill(object obj, int depth)
        {
            if (obj == null || depth > MaxDepth) return;
            for (var t = obj.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly) break;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (f.GetValue(obj) != null) continue;
                    var value = Default(f.FieldType, depth);
                    if (value != null) f.SetValue(obj, value);
                }
            }
        }

        static object Default(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray && type.GetArrayRank() == 1) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (!type.IsClass || type.IsArray || type.IsAbstract || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)
                || typeof(Object).IsAssignableFrom(type) || type.IsGenericTypeDefinition)
                return null;
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return null;
            try
            {
                // A class without a parameterless constructor is still made, its constructor not run.
                var value = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                    ? System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
                Fill(value, depth + 1);
                return value;
            }
            catch (TargetInvocationException) { return null; }
        }
    }
}
