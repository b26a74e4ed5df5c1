/*
 * Runs a local LiteNetLib server so an external tool can trigger debug console commands. Start
 * listens on loopback port 9050 and accepts up to 10 peers with the expected key. On connect it
 * sends every god id and item ID. Each incoming packet starts with an int read as a ToolPackets
 * value, followed by string arguments for some commands. A coroutine polls four times a second, so
 * the callbacks fire from PollEvents on the main thread; OnDestroy stops the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using LiteNetLib;
using LiteNetLib.Utils;
using Dravirel.Framework;
using Dravirel.Helpers;
using Dravirel.Item.Scriptable;
using Dravirel.RPG.Console;
using UnityEngine;
using Dravirel.Item;

public class ToolManager : MonoBehaviour
{
    EventBasedNetListener listener = new EventBasedNetListener();
    private NetManager server;
    
    // Start is called before the first frame update
    void Start()
    {
        server = new NetManager(listener);
        // Binding only IPv4 and IPv6 loopback means just processes on this machine can connect.
        server.Start(IPAddress.Loopback, IPAddress.IPv6Loopback, 9050 /* port */);
        listener.ConnectionRequestEvent += request =>
        {
            // The peer count is checked per request, so a request arriving with 10 peers already
            // connected is rejected.
            if (server.ConnectedPeersCount < 10 /* max connections */)
                request.AcceptIfKey("SomeConnectionKey");
            else
                request.Reject();
        };
        listener.PeerConnectedEvent += peer =>
        {
            Debug.Log($"We got connection: {peer}"); // Show peer ip (LiteNetLib 2: the peer is its own end point)
            NetDataWriter writer = new NetDataWriter(); // Create writer class

            // Layout: an int count of god ids, each id, then an int count of items and each item
            // ID. The tool must read them in this order.
            writer.Put(GodSpawner.Instance.gsl.idList.Count);

            foreach (var god in GodSpawner.Instance.gsl.idList)
            {
                writer.Put(god);
            }
            
            writer.Put(Dravirel.Database.Instance.ItemDatabase.items.Count);

            foreach (var item in Dravirel.Database.Instance.ItemDatabase.items)
            {
                writer.Put(item.ID);
            }
        
            // ReliableOrdered delivery keeps the whole list intact and in sequence.
            peer.Send(writer, DeliveryMethod.ReliableOrdered);
        };
        listener.NetworkReceiveEvent += (peer, reader, channel, method) =>
        {
            // The first int picks the command. Any later fields are read in the order each case
            // expects.
            ToolPackets packet = (ToolPackets) reader.GetInt();
            Debug.Log(packet);
            switch (packet)
            {
                case ToolPackets.SpawnSlime:
                    RPGConsoleCommands.Spawn("slime", 1, 10);
                    break;
                case ToolPackets.Remove100HP:
                    RPGConsoleCommands.RemoveHp(100);
                    break;
                case ToolPackets.FullMana:
                    RPGConsoleCommands.AddMana(1000000000);
                    break;
                case ToolPackets.SpawnOrcHorde:
                    RPGConsoleCommands.Spawn("orc_melee", 5, 50);
                    break;
                case ToolPackets.LevelUp:
                    RPGConsoleCommands.AddXP(9999999);
                    break;
                case ToolPackets.Night:
                    RPGConsoleCommands.SetNight();
                    break;
                case ToolPackets.AddItem:
                    // AddItem reads two strings, an item id and a count as text; int.Parse throws
                    // on non-numeric text.
                    RPGConsoleCommands.AddItem(reader.GetString(), int.Parse(reader.GetString()), Rarity.Common);
                    break;
                case ToolPackets.Day:
                    RPGConsoleCommands.SetDay();
                    break;
                case ToolPackets.Character:
                    SelectedCharacter.Characters character;
                    // The TryParse result is not checked. On failure, character holds the enum's
                    // default value and is still assigned.
                    Enum.TryParse(reader.GetString(), out character);
                    SelectedCharacter.selectedCharacter = character;
                    break;
                case ToolPackets.SpawnAny:
                    // SpawnAny reads three strings: a name, then two numbers as text, passed in
                    // order as Spawn's second and third arguments.
                    RPGConsoleCommands.Spawn(reader.GetString(), int.Parse(reader.GetString()), int.Parse(reader.GetString()));
                    break;
                default:
                    // A packet id matching no case throws inside the receive callback.
                    throw new ArgumentOutOfRangeException();
            }
        };
        StartCoroutine(ServerRoutine());
    }

    public IEnumerator ServerRoutine()
    {
        while (true)
        {
            // Network events wait up to 0.25 seconds before PollEvents delivers them.
            yield return new WaitForSeconds(0.25f);
            server.PollEvents();
        }
    }

    void OnDestroy()
    {
        // Stopping on destroy closes the socket and disconnects peers when the object goes away.
        server.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
