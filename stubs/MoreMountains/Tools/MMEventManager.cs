// Stand-in for MoreMountains.Tools: MMEventManager, typed events dispatched to every registered listener at once.
using System;
using System.Collections.Generic;

namespace MoreMountains.Tools
{
    public interface MMEventListenerBase { }

    public interface MMEventListener<T> : MMEventListenerBase
    {
        void OnMMEvent(T eventType);
    }

    public static class MMEventManager
    {
        static readonly Dictionary<Type, List<MMEventListenerBase>> subscribers = new Dictionary<Type, List<MMEventListenerBase>>();

        public static void AddListener<T>(MMEventListener<T> listener) where T : struct
        {
            if (!subscribers.TryGetValue(typeof(T), out var list)) subscribers[typeof(T)] = list = new List<MMEventListenerBase>();
            if (!list.Contains(listener)) list.Add(listener);
        }

        public static void RemoveListener<T>(MMEventListener<T> listener) where T : struct
        {
            if (subscribers.TryGetValue(typeof(T), out var list)) list.Remove(listener);
        }

        public static void TriggerEvent<T>(T e) where T : struct
        {
            if (!subscribers.TryGetValue(typeof(T), out var list)) return;
            // This stub calls listeners in the order they were added, over a copy of the list,
            // while the library's MMEventManager walks its list from last to first.
            foreach (var l in list.ToArray()) ((MMEventListener<T>)l).OnMMEvent(e);
        }
    }
}
