// Stand-in for Unity's GameObject: components, tags, layers, active state and lookups over the live scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keepOnLoad;
        Transform ownTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool bare)
        {
            this.name = name;
            all.Add(this);
            ownTransform = new Transform();
            ownTransform.AttachTo(this);
            if (!bare) EngineHost.Activate(this);
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        string ownTag = "Untagged";
        /// <summary>The objects of each tag, so that lookups by tag don't walk the whole scene.</summary>
        static readonly Dictionary<string, List<GameObject>> tagged = new Dictionary<string, List<GameObject>>();
        public string tag
        {
            get => ownTag;
            // Any string, null included, is taken as a tag here, unlike Unity, which throws for a
            // tag its tag manager does not define.
            set
            {
                if (tagged.TryGetValue(ownTag, out var old)) old.Remove(this);
                ownTag = value;
                if (value == "Untagged" || value == null) return;
                if (!tagged.TryGetValue(value, out var list)) tagged[value] = list = new List<GameObject>();
                list.Add(this);
            }
        }
        /// <summary>
        /// An undefined tag just matches no objects, so FindWithTag gives null and
        /// FindGameObjectsWithTag an empty array, unlike Unity, which throws for a tag not defined
        /// in the tag manager.
        /// </summary>
        static IEnumerable<GameObject> Tagged(string tag)
            => tag == "Untagged" || tag == null ? all.Where(g => g.tag == tag && !g.destroyed && g.activeInHierarchy)
             : tagged.TryGetValue(tag, out var list) ? list.Where(g => !g.destroyed && g.activeInHierarchy).OrderBy(g => g.order) : Enumerable.Empty<GameObject>();
        static long made;
        readonly long order = made++;
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => selfActive;
        public bool activeInHierarchy
        {
            get
            {
                for (var g = this; ; g = g.ownTransform.parent.gameObject)
                {
                    if (g.destroyed || !g.selfActive) return false;
                    if (g.ownTransform.parent == null) return true;
                }
            }
        }
        public bool isStatic { get; set; }
        /// <summary>
        /// Always the active scene here, whereas Unity gives the scene the object belongs to. The
        /// two differ once several scenes are loaded or the object is kept across loads.
        /// </summary>
        public Scene scene => SceneManager.GetActiveScene();

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy) EngineHost.ActiveChanged(this, !was);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (need != null && need != type && typeof(Component).IsAssignableFrom(need) && GetComponent(need) == null && !need.IsAbstract) AddComponent(need);
            var c = (Component)Activator.CreateInstance(type, true);
            SerializedDefaults.Fill(c);
            c.AttachTo(this);
            EngineHost.ComponentAdded(c);
            return c;
        }

        /// <summary>A RectTransform takes the place of the plain Transform, as in Unity.</summary>
        Component ReplaceTransform(Type type)
        {
            if (type.IsInstanceOfType(ownTransform)) return ownTransform;
            var old = ownTransform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.CopyLocal(old);
            t.AttachTo(this);
            components.Remove(t);
            components[components.IndexOf(old)] = t;
            var parent = old.parent;
            int index = old.GetSiblingIndex();
            foreach (var child in old.children.ToArray()) child.SetParent(t, false);
            old.SetParent(null, false);
            ownTransform = t;
            t.SetParent(parent, false);
            t.SetSiblingIndex(index);
            old.destroyed = true;
            return t;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
            => Walk(includeInactive).SelectMany(g => g.GetComponents(type)).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type) => Ancestors(false).SelectMany(g => g.GetComponents(type)).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Walk(includeInactive)) yield return g;
        }

        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is Behaviour && !c.destroyed) received |= Messages.Invoke(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// The options argument is ignored: each object is sent the message with
        /// DontRequireReceiver, so no error is logged when nothing answers. Unity logs one under
        /// RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// As in SendMessageUpwards, options is ignored here, so a message that nobody receives is
        /// never reported.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in Walk(false)) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                var root = all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
                var found = root == null ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
            }
            return all.FirstOrDefault(g => g.name == name && !g.destroyed && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => Tagged(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Tagged(tag).ToArray();

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            transform.SetParent(null);
            transform.destroyed = true;
            destroyed = true;
            all.Remove(this);
            if (tagged.TryGetValue(ownTag, out var list)) list.Remove(this);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
