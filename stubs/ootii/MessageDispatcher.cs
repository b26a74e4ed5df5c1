// Stand-in for ootii Messages: messages by type (and filter) reach the listeners added for them; delayed ones are sent on the player loop when due.
using System.Collections.Generic;

namespace com.ootii.Messages
{
    public delegate void MessageHandler(IMessage rMessage);

    public interface IMessage
    {
        string Type { get; set; }
        object Sender { get; set; }
        object Recipient { get; set; }
        object Data { get; set; }
        float Delay { get; set; }
    }

    public class Message : IMessage
    {
        public string Type { get; set; }
        public object Sender { get; set; }
        public object Recipient { get; set; }
        public object Data { get; set; }
        public float Delay { get; set; }
    }

    public static class MessageDispatcher
    {
        // Listeners by message type, then by filter; "" holds the listeners added without a filter.
        static readonly Dictionary<string, Dictionary<string, List<MessageHandler>>> listeners =
            new Dictionary<string, Dictionary<string, List<MessageHandler>>>();
        static readonly List<IMessage> pending = new List<IMessage>();

        public static void AddListener(string rMessageType, MessageHandler rHandler) => AddListener(rMessageType, "", rHandler);

        public static void AddListener(string rMessageType, string rFilter, MessageHandler rHandler)
        {
            if (rMessageType == null || rHandler == null) return;
            if (!listeners.TryGetValue(rMessageType, out var byFilter)) listeners[rMessageType] = byFilter = new Dictionary<string, List<MessageHandler>>();
            var key = rFilter ?? "";
            if (!byFilter.TryGetValue(key, out var list)) byFilter[key] = list = new List<MessageHandler>();
            if (!list.Contains(rHandler)) list.Add(rHandler);
        }

        public static void RemoveListener(string rMessageType, MessageHandler rHandler) => RemoveListener(rMessageType, "", rHandler);

        public static void RemoveListener(string rMessageType, string rFilter, MessageHandler rHandler)
        {
            if (rMessageType != null && listeners.TryGetValue(rMessageType, out var byFilter) && byFilter.TryGetValue(rFilter ?? "", out var list))
                list.Remove(rHandler);
        }

        public static void ClearListeners() => listeners.Clear();

        /// <summary>Drops the delayed messages not yet sent.</summary>
        public static void ClearMessages() => pending.Clear();

        public static void SendMessage(string rType, float rDelay = 0f)
            => SendMessage(new Message { Type = rType, Delay = rDelay });

        public static void SendMessage(object rSender, string rType, object rData, float rDelay = 0f)
            => SendMessage(new Message { Sender = rSender, Type = rType, Data = rData, Delay = rDelay });

        /// <summary>A string recipient is the filter: the message reaches the listeners added with it.</summary>
        public static void SendMessage(object rSender, object rRecipient, string rType, object rData, float rDelay)
            => SendMessage(new Message { Sender = rSender, Recipient = rRecipient, Type = rType, Data = rData, Delay = rDelay });

        public static void SendMessage(IMessage rMessage)
        {
            if (rMessage == null || rMessage.Type == null) return;
            if (rMessage.Delay > 0f)
            {
                pending.Add(rMessage);
                // A little early: game time adds up a float step per frame, so the due frame is not missed by rounding.
                UnityEngine.EngineHost.Schedule(UnityEngine.Time.time + rMessage.Delay, () =>
                {
                    if (pending.Remove(rMessage)) Send(rMessage);
                });
                return;
            }
            Send(rMessage);
        }

        static void Send(IMessage rMessage)
        {
            if (!listeners.TryGetValue(rMessage.Type, out var byFilter)) return;
            var handlers = new List<MessageHandler>();
            if (byFilter.TryGetValue("", out var open)) handlers.AddRange(open);
            if (rMessage.Recipient is string filter && filter.Length > 0 && byFilter.TryGetValue(filter, out var filtered))
                handlers.AddRange(filtered);
            foreach (var handler in handlers) handler(rMessage);
        }
    }
}
