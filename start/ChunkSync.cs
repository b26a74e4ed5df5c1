using Dravirel.Events;
using Dravirel.PlayMakerActions;
using Dravirel.Time;
using HutongGames.PlayMaker;
using Photon.Pun;
using UnityEngine;

/// <summary>The chunk world's Photon-era syncs, each on the object its code looks up: the time's (TimeManager), the
/// seed's and the item receiver (the network manager, whose world maker the seed feeds), the chunk entities' (the
/// chunk manager) and the events' (the event manager, tag EventManager, with its rain event on the time listener); the
/// UI's LAN panel on the session's manager; and the wanderer's state machine, which keeps the local player, its unit and
/// its own network standing.</summary>
public static class ChunkSync
{
    public static void Build()
    {
        var time = GameObject.FindGameObjectWithTag("TimeManager");
        View(time);
        time.AddComponent<TimeSync>();
        var listener = time.AddComponent<TimeListener>();
        time.GetComponent<TimeCounter>().onTimeChanged.AddListener(listener.ExecuteEvents);

        var net = GameObject.FindGameObjectWithTag("NetworkManager");
        View(net);
        net.AddComponent<Noyah.Network.WorldSync>().worldMaker = Object.FindObjectOfType<Dravirel.World.WorldMaker>();
        net.AddComponent<Dravirel.Inventory.Network.ItemReceiver>().playerIdentity = "";

        // The LAN panel of the UI: its client button joins the lobby (address) typed in its field through the manager.
        var lan = WorldScene.Obj("SteamLobby", GameObject.FindGameObjectWithTag("UIManager"));
        var steam = lan.AddComponent<Dravirel.UI.SteamNetworkManager>();
        steam.manager = net.GetComponent<Mirror.NetworkManager>();
        steam.lanHostBtn = WorldScene.Obj("Host", lan).AddComponent<UnityEngine.UI.Button>();
        steam.lanClientBtn = WorldScene.Obj("Join", lan).AddComponent<UnityEngine.UI.Button>();
        steam.lobbyId = WorldScene.Obj("LobbyId", lan).AddComponent<UnityEngine.UI.InputField>();

        var chunks = GameObject.FindGameObjectWithTag("ChunkManager");
        View(chunks);
        chunks.AddComponent<Dravirel.Network.ChunkEntitySync>();

        var events = WorldScene.Obj("EventManager");
        events.tag = "EventManager";
        View(events);
        var manager = events.AddComponent<Dravirel.Events.EventManager>();
        WorldScene.Set(manager, "timeListener", listener);
        manager.morningStartHourForEvents = new TimeData { Hours = 6 };
        manager.nightStartHourForEvents = new TimeData { Hours = 18 };
        var rain = WorldScene.Obj("Rain", events).AddComponent<EventController>();
        (rain.identifier, rain.phase, rain.DelayInGameHour) = (Dravirel.Events.EventType.Rain, Dravirel.DayCycle.DayPhase.Night, 1);
        manager.night = new EventPhase { eventPercentageToHappen = 30f };
        manager.night.events.Add(new EventStruct { name = "Rain", eventObject = rain.gameObject, priority = 1 });
        manager.morning = new EventPhase();
        events.AddComponent<EventSync>();

        var wanderer = Object.FindObjectOfType<Dravirel.NPC.NPCFinder>(true).gameObject;
        var fsm = wanderer.GetComponent<PlayMakerFSM>();
        fsm.Fsm.Name = "Wanderer";
        fsm.Fsm.StartState = "Waiting";
        var waiting = new FsmState("Waiting");
        waiting.Transitions["OnFound"] = "Found";
        waiting.Actions.Add(new GetPlayerObject { storeResult = new FsmGameObject { Name = "player" }, everyFrame = true });
        waiting.Actions.Add(new GetPlayerUnit { storeResult = new FsmObject { Name = "playerUnit" }, everyFrame = true });
        waiting.Actions.Add(new IsServerOverNetworkIdentity { Owner = wanderer, storeResult = new FsmBool { Name = "isServer" } });
        waiting.Actions.Add(new HasAuthorityOverNetworkIdentity { Owner = wanderer, storeResult = new FsmBool { Name = "hasAuthority" } });
        fsm.Fsm.States.Add(waiting);
        fsm.Fsm.States.Add(new FsmState("Found"));
    }

    static void View(GameObject go)
    {
        if (go.GetComponent<PhotonView>() == null) go.AddComponent<PhotonView>();
    }
}
