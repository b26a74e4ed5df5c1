// Stand-in for Unity's UnityEngine.Object: names, fake null after Destroy, Instantiate as a deep copy, finds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objectName;

        /// <summary>
        /// A destroyed object still returns its name here, where Unity throws a
        /// MissingReferenceException when a destroyed object's name is read.
        /// </summary>
        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { EngineHost.Schedule(Time.time + t, () => Destroy(obj)); return; }
            EngineHost.pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// The flag is ignored and assets are destroyed like anything else, where Unity refuses to
        /// destroy an asset unless allowDestroyingAssets is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        internal virtual void DestroyNow() { destroyed = true; }
        /// <summary>Called on a fresh copy made by Instantiate: a stand-in gives the copy its own inner state.</summary>
        internal virtual void Cloned() { }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
            => (T)Find(typeof(T), includeInactive).FirstOrDefault();
        public static Object FindObjectOfType(Type type) => Find(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
            => Find(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Find(type, false).ToArray();

        static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Make(original, parent, position, rotation);
        public static Object Instantiate(Object original) => Instantiate(original, null, false);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Instantiate<Object>(original, position, rotation, null);

        /// <summary>
        /// worldPositionStays is ignored: CopyTree always keeps the copy's local placement under
        /// the new parent, where Unity keeps the world placement when the flag is true.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Make(original, parent, null, default);
        /// <summary>The copy is parented and placed before its Awake/OnEnable, as in Unity.</summary>
        static Object Make(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.Clone(go, parent, position, rotation);
            if (original is Component c) return Cloner.Clone(c.gameObject, parent, position, rotation).GetComponent(c.GetType());
            // Only a member-wise copy: reference fields of the copy share the original's arrays,
            // lists and objects unless the type's Cloned override replaces them, whereas Unity
            // gives an instantiated asset its own copy of its serialized data.
            return Cloner.CloneAsset(original);
        }

        /// <summary>Copies a hierarchy: objects, components and their fields; references into the copied
        /// hierarchy are pointed at the copies.</summary>
        static class Cloner
        {
            public static GameObject Clone(GameObject original, Transform parent, Vector3? position, Quaternion rotation)
            {
                var map = new Dictionary<object, object>();
                var copy = CopyTree(original, parent, map);
                if (position != null) { copy.transform.position = position.Value; copy.transform.rotation = rotation; }
                foreach (var pair in map.ToArray())
                    if (pair.Value is Component comp) Remap(comp, map);
                copy.name = original.name + "(Clone)";
                EngineHost.Activate(copy);
                return copy;
            }

            static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
            {
                var go = new GameObject(src.name, true);
                map[src] = go;
                map[src.transform] = go.transform;
                go.tag = src.tag;
                go.layer = src.layer;
                go.selfActive = src.activeSelf;
                go.transform.CopyLocal(src.transform);
                if (parent != null) go.transform.SetParent(parent, false);
                foreach (var c in src.components)
                {
                    if (c is Transform) continue;
                    var cc = (Component)c.CloneFields();
                    cc.AttachTo(go);
                    map[c] = cc;
                }
                foreach (Transform child in src.transform.children.ToArray())
                    CopyTree(child.gameObject, go.transform, map);
                return go;
            }

            static void Remap(object obj, Dictionary<object, object> map)
            {
                for (var t = obj.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(obj);
                        // Fields of struct type are skipped, here and in Copy, so references held
                        // inside a serializable struct still point into the original hierarchy,
                        // where Unity points them at the copies.
                        if (v == null || f.FieldType.IsValueType) continue;
                        bool serialized = !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
                        var nv = Copy(v, map, serialized ? 0 : 8);
                        if (!ReferenceEquals(nv, v)) f.SetValue(obj, nv);
                    }
            }

            /// <summary>A field's value in the copy: references into the copied hierarchy point at the copies; events,
            /// arrays, collections and serializable data get their own instance, as Unity's copy gives each object its own.</summary>
            static object Copy(object v, Dictionary<object, object> map, int depth)
            {
                if (v == null) return null;
                if (map.TryGetValue(v, out var m)) return m;
                if (v is Object || v is string || v is Delegate) return v;
                if (v is Events.UnityEventBase ev) return ev.CopyWith(o => map.TryGetValue(o, out var r) ? r : o);
                var type = v.GetType();
                if (v is Array arr)
                {
                    var na = (Array)arr.Clone();
                    if (!type.GetElementType().IsValueType)
                        for (int i = 0; i < na.Length; i++) na.SetValue(Copy(na.GetValue(i), map, depth + 1), i);
                    return na;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var nl = (System.Collections.IList)Activator.CreateInstance(type);
                    foreach (var e in (System.Collections.IList)v) nl.Add(Copy(e, map, depth + 1));
                    return nl;
                }
                if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
                {
                    if (type.GetGenericTypeDefinition() == typeof(Stack<>))
                    {
                        var stack = Activator.CreateInstance(type);
                        var push = type.GetMethod("Push");
                        foreach (var e in ((System.Collections.IEnumerable)v).Cast<object>().Reverse()) push.Invoke(stack, new[] { e });
                        return stack;
                    }
                    try { return Activator.CreateInstance(type, v); } catch (MissingMethodException) { return v; }
                }
                if (depth > 7 || !type.IsClass || !type.IsSerializable || (type.Namespace != null && type.Namespace.StartsWith("System"))) return v;
                var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                map[v] = copy;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var fv = f.GetValue(copy);
                        if (fv == null || f.FieldType.IsValueType) continue;
                        var nv = Copy(fv, map, depth + 1);
                        if (!ReferenceEquals(nv, fv)) f.SetValue(copy, nv);
                    }
                return copy;
            }

            public static Object CloneAsset(Object original)
            {
                var copy = (Object)original.CloneFields();
                copy.name = original.name + "(Clone)";
                return copy;
            }
        }

        internal object CloneFields()
        {
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, nextId++);
            copy.Cloned();
            return copy;
        }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
