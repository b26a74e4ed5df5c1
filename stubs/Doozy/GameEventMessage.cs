// Stand-in for Doozy's game events: SendEvent delivers the named event to every listener registered at that moment.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Doozy.Engine
{
    public class Message
    {
        static readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

        public static void AddListener<T>(Action<T> callback) where T : Message
        {
            if (!listeners.TryGetValue(typeof(T), out var list)) listeners[typeof(T)] = list = new List<Delegate>();
            list.Add(callback);
        }

        public static void RemoveListener<T>(Action<T> callback) where T : Message
        {
            if (listeners.TryGetValue(typeof(T), out var list)) list.Remove(callback);
        }

        public static void Send<T>(T message) where T : Message
        {
            if (!listeners.TryGetValue(typeof(T), out var list)) return;
            foreach (var d in list.ToArray()) ((Action<T>)d)(message);
        }
    }

    public class GameEventMessage : Message
    {
        public GameEventMessage(string gameEvent, GameObject source = null) { EventName = gameEvent; Source = source; }

        public string EventName { get; }
        public GameObject Source { get; }

        public static void SendEvent(string gameEvent) => SendEvent(gameEvent, null);
        public static void SendEvent(string gameEvent, GameObject source)
        {
            if (string.IsNullOrEmpty(gameEvent)) return;
            Send(new GameEventMessage(gameEvent, source));
        }
    }

    /// <summary>A component that invokes its UnityEvent when the game event of its name is sent.</summary>
    public class GameEventListener : MonoBehaviour
    {
        public string GameEvent;
        public UnityEvent Event = new UnityEvent();

        void OnEnable() => Message.AddListener<GameEventMessage>(OnMessage);
        void OnDisable() => Message.RemoveListener<GameEventMessage>(OnMessage);
        void OnMessage(GameEventMessage m) { if (m.EventName == GameEvent) Event.Invoke(); }
        internal override void Cloned() { base.Cloned(); Event = new UnityEvent(); }
    }
}
