// Stand-in for More Effective Coroutines: IEnumerator<float> coroutines stepped once a frame on the player loop by a hidden Timing object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int id;
        internal CoroutineHandle(int id) { this.id = id; }

        /// <summary>True while the coroutine has steps left and was not killed.</summary>
        public bool IsRunning => id != 0 && Timing.running.ContainsKey(id);

        public bool Equals(CoroutineHandle other) => id == other.id;
        public override bool Equals(object other) => other is CoroutineHandle h && h.id == id;
        public override int GetHashCode() => id;
        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) => a.id == b.id;
        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) => a.id != b.id;
    }

    public class Timing : MonoBehaviour
    {
        /// <summary>Yielded to resume on the next frame.</summary>
        public const float WaitForOneFrame = float.NegativeInfinity;

        internal sealed class Routine
        {
            public int id;
            public IEnumerator<float> body;
            public string tag;
            public float resumeAt = float.NegativeInfinity;
            public Func<bool> until;
            public int lastFrame = -1;
        }

        internal static readonly Dictionary<int, Routine> running = new Dictionary<int, Routine>();
        static readonly List<Routine> order = new List<Routine>();
        static Routine current;
        static int nextId;
        static Timing instance;

        /// <summary>The time coroutines wait on: scaled game time.</summary>
        public static float LocalTime => Time.time;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, null);

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            if (coroutine == null) return default;
            EnsureInstance();
            var r = new Routine { id = ++nextId, body = coroutine, tag = tag };
            running[r.id] = r;
            order.Add(r);
            Step(r);
            return new CoroutineHandle(r.id);
        }

        public static int KillCoroutines(CoroutineHandle handle) => Kill(handle.id) ? 1 : 0;

        public static int KillCoroutines(params CoroutineHandle[] handles)
        {
            int killed = 0;
            if (handles != null) foreach (var h in handles) if (Kill(h.id)) killed++;
            return killed;
        }

        public static int KillCoroutines(string tag)
        {
            int killed = 0;
            foreach (var r in order.ToArray()) if (r.tag == tag && Kill(r.id)) killed++;
            return killed;
        }

        /// <summary>Yielded as <c>yield return Timing.WaitForSeconds(t)</c>: the time to resume at.</summary>
        public static float WaitForSeconds(float waitTime) => LocalTime + (float.IsNaN(waitTime) ? 0f : waitTime);

        public static float WaitUntilTrue(Func<bool> evaluatorFunc) => WaitOn(evaluatorFunc);

        public static float WaitUntilFalse(Func<bool> evaluatorFunc) => WaitOn(() => !evaluatorFunc());

        static float WaitOn(Func<bool> condition)
        {
            if (current != null) current.until = condition;
            return float.NaN;
        }

        static bool Kill(int id)
        {
            if (!running.TryGetValue(id, out var r)) return false;
            running.Remove(id);
            order.Remove(r);
            return true;
        }

        static void EnsureInstance()
        {
            if (instance != null) return;
            var go = new GameObject("Timing Controller") { hideFlags = HideFlags.HideAndDontSave };
            DontDestroyOnLoad(go);
            instance = go.AddComponent<Timing>();
        }

        /// <summary>Runs one step of the coroutine: until its next yield, unless what it waits for is not yet due.</summary>
        static void Step(Routine r)
        {
            if (r.lastFrame == Time.frameCount) return;
            if (r.until != null) { if (!r.until()) return; r.until = null; }
            else if (r.resumeAt > LocalTime + 1e-5f) return;
            r.lastFrame = Time.frameCount;
            var outer = current;
            current = r;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            finally { current = outer; }
            if (!running.ContainsKey(r.id)) return;
            if (!more) { Kill(r.id); return; }
            float y = r.body.Current;
            r.resumeAt = float.IsNaN(y) ? float.NegativeInfinity : y;
        }

        /// <summary>
        /// Coroutines advance only here, once per Update; MEC also runs them in other segments such
        /// as FixedUpdate and LateUpdate and can pause them, and this stub offers neither.
        /// </summary>
        void Update()
        {
            foreach (var r in order.ToArray())
                if (running.ContainsKey(r.id)) Step(r);
        }

        void OnDestroy()
        {
            if (instance != this) return;
            instance = null;
            running.Clear();
            order.Clear();
        }
    }
}

public static class MECExtensionMethods
{
    /// <summary>Ends the coroutine once the object is destroyed or inactive.</summary>
    public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject)
    {
        while (gameObject != null && gameObject.activeInHierarchy && coroutine.MoveNext())
            yield return coroutine.Current;
    }
}
