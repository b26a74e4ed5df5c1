// Stand-in for Unity's coroutines and yield instructions: stepped by the EngineHost loop on scaled or real time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float waitUntil;
        bool realtime;
        int lastFrame = -1;
        internal bool done;
        internal readonly IEnumerator Root;
        internal readonly string MethodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            MethodName = routine.GetType().Name.TrimStart('<').Split('>')[0];
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal void StepEndOfFrame()
        {
            if (waiting is WaitForEndOfFrame) { waiting = null; Step(true); }
        }

        internal void Step(bool force = false)
        {
            if (done || (!force && lastFrame == Time.frameCount)) return;
            lastFrame = Time.frameCount;
            if (!force && !Ready()) return;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waiting = y;
                if (y is WaitForSeconds w) { waitUntil = Time.time + w.seconds; realtime = false; }
                else if (y is WaitForSecondsRealtime r) { waitUntil = Time.realtimeSinceStartup + r.waitTime; realtime = true; }
                if (!Ready()) return;
                if (!(y is Coroutine) && !(y is CustomYieldInstruction && !(y is WaitForSecondsRealtime))) return; // anything else waits a frame, as in Unity
            }
            Stop();
        }

        bool Ready()
        {
            switch (waiting)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= waitUntil - 1e-5f;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= waitUntil - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine co: return co.done;
                case WaitForEndOfFrame _: return false;
                default: return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// No physics step is simulated here. Ready treats this yield like any unknown one, so the
    /// coroutine resumes on the next stepped frame, while Unity resumes it after the next
    /// FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        readonly float end;
        public WaitForSecondsRealtime(float time) { waitTime = time; end = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < end - 1e-5f;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;
        public WaitUntil(System.Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;
        public WaitWhile(System.Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
}
