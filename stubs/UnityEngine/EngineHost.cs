// Stand-in for the Unity player loop (EngineHost): the host (start/, a test) advances frames; scripts get their messages in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: frames run only when the host asks.</summary>
    public static class EngineHost
    {
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(float due, Action action)> scheduled = new List<(float, Action)>();
        static int loading;
        static readonly List<GameObject> loaded = new List<GameObject>();

        /// <summary>Runs once per fixed step, after the scripts' FixedUpdate, as Unity's internal physics step does (physics lives here).</summary>
        public static event Action FixedStep;
        /// <summary>Runs once per frame, after the scripts' Update and before their LateUpdate.</summary>
        public static event Action FrameStep;
        /// <summary>Set by Application.Quit: the host stops running frames.</summary>
        public static bool QuitRequested { get; internal set; }

        internal sealed class Invocation
        {
            public readonly string method;
            public float due;
            public readonly float repeat;
            public Invocation(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
        }

        /// <summary>Ends every object and timer, as a new run of the player would start.</summary>
        public static void Reset()
        {
            Physics2D.Forget();
            Animator.Forget();
            foreach (var go in GameObject.all.ToArray()) go.DestroyNow();
            GameObject.all.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            scheduled.Clear();
            FixedStep = null;
            FrameStep = null;
            QuitRequested = false;
            loading = 0;
            loaded.Clear();
            Time.Reset();
            Random.Reseed();
            SceneManagement.SceneManager.Forget();
            Input.ResetAll();
        }

        /// <summary>Builds objects as a scene load does: their fields are set before any Awake runs.</summary>
        public static void Load(Action build)
        {
            loading++;
            try { build(); }
            finally { loading--; }
            if (loading == 0)
            {
                var gos = loaded.ToArray();
                loaded.Clear();
                foreach (var go in gos) if (!go.destroyed) Activate(go);
            }
        }

        /// <summary>Runs the static methods marked [RuntimeInitializeOnLoadMethod] in an assembly, as the player does at start.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            // Each parameterless method with this attribute runs once. Those marked AfterSceneLoad
            // run last, and all the others run first in no set order among themselves. No scene
            // load happens in between, whereas Unity runs each load type at its own stage of
            // start-up.
            var methods = types.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.a != null && x.m.GetParameters().Length == 0)
                .OrderBy(x => x.a.loadType == RuntimeInitializeLoadType.AfterSceneLoad ? 1 : 0).ToArray();
            foreach (var (m, _) in methods) m.Invoke(null, null);
        }

        public static void Schedule(float dueTime, Action action) => scheduled.Add((dueTime, action));

        internal static void Activate(GameObject go)
        {
            if (loading > 0) { loaded.Add(go); return; }
            if (!go.activeInHierarchy) return;
            foreach (var c in go.GetComponentsInChildren<Component>()) Wake(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (loading > 0) return;
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static int wakes;

        /// <summary>Puts a woken behaviour on the frame list, in the order it woke, once it has frame messages or timers:
        /// the others get nothing from a frame.</summary>
        internal static void Tick(MonoBehaviour mb)
        {
            if (mb.ticking || !mb.awoken || mb.destroyed) return;
            mb.ticking = true;
            int i = behaviours.Count;
            while (i > 0 && behaviours[i - 1].wakeOrder > mb.wakeOrder) i--;
            behaviours.Insert(i, mb);
        }

        static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour mb) { mb.messages = FrameMessages(mb.GetType()); mb.wakeOrder = wakes++; if (mb.messages != 0 || mb.coroutines.Count > 0 || mb.invocations.Count > 0) Tick(mb); }
                if (c is Behaviour) Messages.Invoke(c, "Awake", null);
                else c.Live();
            }
            if (c is Behaviour b && b.enabled && !c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enabledCalled = true;
                Messages.Invoke(c, "OnEnable", null);
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive) { Activate(go); return; }
            foreach (var c in go.GetComponentsInChildren<Component>(true)) Disable(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy || !b.awoken) return;
            if (b.enabled) Wake(b); else Disable(b);
        }

        static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            // Any disable stops the behaviour's coroutines here, including setting enabled to
            // false on the behaviour alone. In Unity that leaves them running; only deactivating
            // the GameObject or destroying the behaviour stops them.
            if (c is MonoBehaviour mb) { foreach (var co in mb.coroutines.ToArray()) co.Stop(); }
            Messages.Invoke(c, "OnDisable", null);
        }

        internal static void ComponentRemoved(Component c)
        {
            if (c.awoken)
            {
                Disable(c);
                if (c is Behaviour) Messages.Invoke(c, "OnDestroy", null);
            }
            if (c is MonoBehaviour mb) { if (mb.ticking) behaviours.Remove(mb); mb.ticking = false; mb.coroutines.Clear(); mb.invocations.Clear(); }
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines and invokes, LateUpdate, then destroys and scene loads.</summary>
        public static void Step()
        {
            if (QuitRequested) return;
            Time.BeginFrame();
            foreach (var b in Live()) if (b.messages != 0 && !b.started && b.isActiveAndEnabled) { b.started = true; Messages.Invoke(b, "Start", null); }
            // FixedUpdate and FixedStep run exactly once per Step, whatever the frame's length.
            // Unity instead runs the fixed step on its own timestep, zero or several times in a
            // frame.
            foreach (var b in Live()) if (Due(b, FixedUpdateMessage)) Messages.Invoke(b, "FixedUpdate", null);
            FixedStep?.Invoke();
            foreach (var b in Live()) if (Due(b, UpdateMessage)) Messages.Invoke(b, "Update", null);
            foreach (var s in scheduled.Where(s => s.due <= Time.time + 1e-4f).ToArray()) { scheduled.Remove(s); s.action(); }
            foreach (var b in Live())
            {
                if (b.destroyed) continue;
                if (b.invocations.Count > 0)
                    foreach (var inv in b.invocations.Where(i => i.due <= Time.time + 1e-4f).ToArray())
                    {
                        if (inv.repeat < 0f) b.invocations.Remove(inv); else inv.due += Math.Max(inv.repeat, Time.deltaTime);
                        if (b.isActiveAndEnabled || inv.repeat < 0f) Messages.Invoke(b, inv.method, null);
                    }
                if (b.coroutines.Count > 0) foreach (var co in b.coroutines.ToArray()) if (b.isActiveAndEnabled) co.Step();
            }
            FrameStep?.Invoke();
            foreach (var b in Live()) if (Due(b, LateUpdateMessage)) Messages.Invoke(b, "LateUpdate", null);
            foreach (var b in Live()) if (b.coroutines.Count > 0 && !b.destroyed) foreach (var co in b.coroutines.ToArray()) co.StepEndOfFrame();
            EndFrame();
        }

        static MonoBehaviour[] Live() => behaviours.ToArray();

        const int FixedUpdateMessage = 1, UpdateMessage = 2, LateUpdateMessage = 4, StartMessage = 8;

        /// <summary>Whether a behaviour gets a frame message now: live, started, active and enabled, and its type has the method.</summary>
        static bool Due(MonoBehaviour b, int message) => (b.messages & message) != 0 && !b.destroyed && b.started && b.isActiveAndEnabled;

        /// <summary>Which frame messages a behaviour's type defines, looked up once per type.</summary>
        static int FrameMessages(Type type)
            => (Messages.Find(type, "FixedUpdate") != null ? FixedUpdateMessage : 0) | (Messages.Find(type, "Update") != null ? UpdateMessage : 0)
             | (Messages.Find(type, "LateUpdate") != null ? LateUpdateMessage : 0) | (Messages.Find(type, "Start") != null ? StartMessage : 0);

        internal static void EndFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) o.DestroyNow();
            }
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Runs frames until the given seconds of game time have passed or the game quits.</summary>
        public static void RunSeconds(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f && !QuitRequested) Step();
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }
    }

    /// <summary>Unity's messages: methods found by name, private ones too.</summary>
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Dictionary<MethodInfo, bool> takesValue = new Dictionary<MethodInfo, bool>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (!cache.TryGetValue(type, out var byName)) cache[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            if (m != null) takesValue[m] = m.GetParameters().Length == 1;
            return byName[name] = m;
        }

        internal static object Call(object target, string name, object value)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, takesValue[m] ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static bool Invoke(object target, string name, object value)
        {
            if (Find(target.GetType(), name) == null) return false;
            var r = Call(target, name, value);
            if (r is System.Collections.IEnumerator routine && target is MonoBehaviour mb && mb.isActiveAndEnabled)
                mb.StartCoroutine(routine);
            return true;
        }
    }
}
