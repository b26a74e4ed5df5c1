using System.Diagnostics;
using System.Threading;
using Dravirel.Inventory;
using LiteNetLib;
using LiteNetLib.Utils;
using Xunit;

namespace Game.Tests
{
    public class ToolTests
    {
        /// <summary>A tester's tool: a LiteNetLib client on the loopback port, with the key it gives.</summary>
        sealed class Tool : System.IDisposable
        {
            public readonly EventBasedNetListener Listener = new EventBasedNetListener();
            public readonly NetManager Client;
            public NetPeer Server;
            public int Items = -1;
            public bool Refused;

            public Tool(string key)
            {
                Client = new NetManager(Listener);
                Listener.PeerConnectedEvent += peer => Server = peer;
                Listener.PeerDisconnectedEvent += (peer, info) => Refused = info.Reason == DisconnectReason.ConnectionRejected;
                // The handshake lists the spawnable gods, then the item ids.
                Listener.NetworkReceiveEvent += (peer, reader, channel, method) =>
                {
                    int gods = reader.GetInt();
                    for (int i = 0; i < gods; i++) reader.GetString();
                    Items = reader.GetInt();
                };
                Client.Start();
                Client.Connect("127.0.0.1", 9050, key);
            }

            /// <summary>Runs the game and the tool together until the condition holds (5 s at most).</summary>
            public bool Until(System.Func<bool> done)
            {
                var watch = Stopwatch.StartNew();
                while (!done() && watch.ElapsedMilliseconds < 5000)
                {
                    Client.PollEvents();
                    LineReader.Run(":wait 0.05");
                    Thread.Sleep(5);
                }
                return done();
            }

            public void Send(params object[] parts)
            {
                var writer = new NetDataWriter();
                writer.Put((int)parts[0]);
                for (int i = 1; i < parts.Length; i++) writer.Put((string)parts[i]);
                Server.Send(writer, DeliveryMethod.ReliableOrdered);
            }

            public void Dispose() => Client.Stop();
        }

        /// <summary>Opens the world once no other run of the game on this machine holds the tool port (30 s at most);
        /// this run's last world is closed first.</summary>
        static void OpenWhenThePortIsFree()
        {
            UnityEngine.EngineHost.Reset();
            var watch = Stopwatch.StartNew();
            bool free = false;
            while (!free && watch.ElapsedMilliseconds < 30000)
            {
                try { new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 9050)).Dispose(); free = true; }
                catch (System.Net.Sockets.SocketException) { Thread.Sleep(200); }
            }
            Assert.True(free, "another run of the game on this machine holds the tool port 9050");
            World.Open();
        }

        [Fact]
        public void J6_ToolPacketAddItemPutsTheItemInTheInventory()
        {
            OpenWhenThePortIsFree();
            using var tool = new Tool("SomeConnectionKey");
            Assert.True(tool.Until(() => tool.Items >= 0));
            Assert.Equal(Dravirel.Database.Instance.ItemDatabase.items.Count, tool.Items);

            tool.Send(ToolPackets.AddItem, "wood", "5");

            Assert.True(tool.Until(() => PlayerInventory.Instance.items.Exists(s => !s.IsEmpty && s.instance.item.ID == "wood" && s.amount == 5)));
        }

        [Fact]
        public void J6_ToolWithTheWrongKeyIsRefused()
        {
            OpenWhenThePortIsFree();
            using var tool = new Tool("WrongKey");
            Assert.True(tool.Until(() => tool.Refused));
            Assert.Null(tool.Server);
        }
    }
}
