// Stand-in for Unity's UnityEngine.Events: UnityEvent with 0-3 arguments; listeners really run, in the order added,
// after the persistent calls that the inspector set (a method called with a fixed argument).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        List<Delegate> listeners = new List<Delegate>();
        List<(Delegate call, object argument)> persistent = new List<(Delegate, object)>();

        internal void AddPersistent(Delegate call, object argument) => persistent.Add((call, argument));

        /// <summary>The event of a copy made by Instantiate: the same listeners, those on objects of the copied hierarchy pointed at their copies.</summary>
        internal UnityEventBase CopyWith(Func<object, object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            Delegate Remapped(Delegate d)
            {
                var target = d.Target == null ? null : remap(d.Target);
                return target != null && !ReferenceEquals(target, d.Target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            }
            // The copy keeps the runtime listeners too, remapped to the copied objects. In Unity,
            // Instantiate copies only the persistent calls, so a clone's event starts with none of
            // the listeners added by AddListener.
            copy.listeners = listeners.ConvertAll(Remapped);
            copy.persistent = persistent.ConvertAll(p => (Remapped(p.call), p.argument));
            return copy;
        }

        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d)
        {
            int i = listeners.LastIndexOf(d);
            if (i >= 0) listeners.RemoveAt(i);
        }
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>Runs every listener; one that throws is logged and the rest still run, as in Unity.</summary>
        protected void Fire(Action<Delegate> call)
        {
            foreach (var (d, argument) in persistent.ToArray())
            {
                try { d.DynamicInvoke(argument); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            foreach (var d in listeners.ToArray())
            {
                try { call(d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Fire(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Fire(d => ((UnityAction<T0>)d)(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => Fire(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Fire(d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
    }
}
