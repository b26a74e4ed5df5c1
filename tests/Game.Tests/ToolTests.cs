/*
 * Checks the game's tool server on loopback port 9050 from the outside, with a LiteNetLib client
 * acting as the tool. Each test first opens the world, retrying until the game's ToolManager has
 * its server running, then connects a Tool with a key. The Tool's Until loop polls client events
 * and advances the game with ":wait 0.05" through LineReader, so both sides make progress on one
 * thread. One test reads the handshake's item count and sends an AddItem packet; the other expects
 * a wrong key to be rejected.
 */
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
            /// <summary>
            /// Stays -1 until a handshake arrives, which is why the first test waits for Items
            /// &gt;= 0.
            /// </summary>
            public int Items = -1;
            public bool Refused;

            public Tool(string key)
            {
                Client = new NetManager(Listener);
                Listener.PeerConnectedEvent += peer => Server = peer;
                // True only for a ConnectionRejected disconnect; any other reason sets it back to
                // false.
                Listener.PeerDisconnectedEvent += (peer, info) => Refused = info.Reason == DisconnectReason.ConnectionRejected;
                // The handshake lists the spawnable gods, then the item ids.
                Listener.NetworkReceiveEvent += (peer, reader, channel, method) =>
                {
                    // The god names are read only to step past them; only the item count after
                    // them is kept.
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
                    // Advances the game about 0.05 s per round so its server handles the traffic
                    // too.
                    LineReader.Run(":wait 0.05");
                    Thread.Sleep(5);
                }
                // Checks once more so the result reflects the final state when the timeout ended
                // the loop.
                return done();
            }

            public void Send(params object[] parts)
            {
                var writer = new NetDataWriter();
                // The first part must be the packet id, cast to int, and the rest strings:
                // Send(ToolPackets.AddItem, "wood", "5") writes the id, "wood", then "5". Server
                // must already be set by a connection.
                writer.Put((int)parts[0]);
                for (int i = 1; i < parts.Length; i++) writer.Put((string)parts[i]);
                Server.Send(writer, DeliveryMethod.ReliableOrdered);
            }

            public void Dispose() => Client.Stop();
        }

        /// <summary>Opens the world until its tool server holds the port: another run of the game on this machine may
        /// hold it (60 s at most).</summary>
        static void OpenWhenThePortIsFree()
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                World.Open();
                // Reads ToolManager's private server field by reflection; IsRunning is false when
                // the server could not take the port.
                var server = (NetManager)typeof(ToolManager).GetField("server", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .GetValue(UnityEngine.Object.FindObjectOfType<ToolManager>());
                if (server.IsRunning) return;
                Assert.True(watch.ElapsedMilliseconds < 60000, "another run of the game on this machine holds the tool port 9050");
                // Resets the engine host before the next World.Open attempt.
                UnityEngine.EngineHost.Reset();
                Thread.Sleep(500);
            }
        }

        [Fact]
        public void J6_ToolPacketAddItemPutsTheItemInTheInventory()
        {
            OpenWhenThePortIsFree();
            using var tool = new Tool("SomeConnectionKey");
            Assert.True(tool.Until(() => tool.Items >= 0));
            // The handshake's item count must equal the size of the item database.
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
            // Server stays null because the connected event never fired.
            Assert.Null(tool.Server);
        }
    }
}
