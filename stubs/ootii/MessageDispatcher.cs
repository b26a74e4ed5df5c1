// Stand-in for ootii Messages: messages by type reach the listeners added for that type; delayed ones are sent on the player loop.
using System.Collections.Generic;

namespace com.ootii.Messages
{
    public delegate void MessageHandler(IMessage rMessage);

    public interface IMessage
    {
        string Type { get; set; }
        object Data { get; set; }
        float Delay { get; set; }
    }

    public class Message : IMessage
    {
        public string Type { get; set; }
        public object Data { get; set; }
        public float Delay { get; set; }
    }

    public static class MessageDispatcher
    {
        static readonly Dictionary<string, List<MessageHandler>> listeners = new Dictionary<string, List<MessageHandler>>();

        public static void AddListener(string rMessageType, MessageHandler rHandler)
        {
            if (!listeners.TryGetValue(rMessageType, out var list)) listeners[rMessageType] = list = new List<MessageHandler>();
            if (!list.Contains(rHandler)) list.Add(rHandler);
        }

        public static void RemoveListener(string rMessageType, MessageHandler rHandler)
        {
            if (listeners.TryGetValue(rMessageType, out var list)) list.Remove(rHandler);
        }

        public static void SendMessage(string rType, float rDelay) => SendMessage(new Message { Type = rType, Delay = rDelay });

        public static void SendMessage(IMessage rMessage)
        {
            if (rMessage.Delay > 0f)
            {
                UnityEngine.Player.Schedule(UnityEngine.Time.time + rMessage.Delay, () => Send(rMessage));
                return;
            }
            Send(rMessage);
        }

        static void Send(IMessage rMessage)
        {
            if (!listeners.TryGetValue(rMessage.Type, out var list)) return;
            foreach (var handler in list.ToArray()) handler(rMessage);
        }
    }
}
