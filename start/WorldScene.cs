using Dravirel;
using Dravirel.Buildings;
using Dravirel.City;
using Dravirel.Corruption;
using Dravirel.DayCycle;
using Dravirel.Economy;
using Dravirel.Events;
using Dravirel.Game;
using Dravirel.General;
using Dravirel.Helpers;
using Dravirel.Inventory;
using Dravirel.MONNetwork;
using Dravirel.MONNetwork.Core;
using Dravirel.NPCS;
using Dravirel.Perks;
using Dravirel.RPG;
using Dravirel.RPG.Misc;
using Dravirel.RPG.Talents;
using Dravirel.Rooms;
using Dravirel.Scripts;
using Dravirel.Time;
using Dravirel.UI.Inventory;
using Mirror;
using System.Collections.Generic;
using TMPro;
using Mirror.FizzySteam;
using UnityEngine;

/// <summary>The world scene "MONWorld": the managers, the network manager, the hero prefabs, the UI and the data
/// assets that the game's code finds, as Unity's loader would build them.</summary>
public static class WorldScene
{
    public static void Build()
    {
        var kept = new HashSet<GameObject>(Object.FindObjectsOfType<GameObject>(true));
        var data = WorldData.Load();
        // Prefabs live outside the scene: under an inactive root, nothing of theirs wakes until a copy is made.
        var prefabs = Obj("(Prefabs)");
        prefabs.SetActive(false);

        // Data and game bootstrap (the item list wakes first; MistsOfNoyah then loads every catalogue afresh).
        var database = Obj("Database").AddComponent<Database>();
        database.ItemDatabase = data.items;
        database.items = new List<Dravirel.Item.Scriptable.Item>(data.items.items);
        var game = Obj("MistsOfNoyah");
        game.tag = "MistsOfNoyah";
        var mon = game.AddComponent<MistsOfNoyah>();
        mon.itemDatabase = data.items;
        mon.buffDatabase = data.buffs;
        mon.entityDatabase = data.Entities(prefabs.transform);
        mon.skillDatabase = data.skills;
        mon.playInWorld = true;
        game.AddComponent<AffixDatabase>();
        var levels = game.AddComponent<Dravirel.RPG.LevelManager>();
        levels.maxLevel = 50;
        levels.xpCurve = AnimationCurve.Linear(1, 100, 50, 50000);
        game.AddComponent<PerkDatabase>();
        var difficulty = game.AddComponent<Difficulty>();
        difficulty.normal = difficulty.nightmare = difficulty.noyah = ScriptableObject.CreateInstance<DifficultyData>();

        // Time, days and corruption (networked scene objects).
        var time = Obj("TimeCounter");
        var counter = time.AddComponent<TimeCounter>();
        counter.minutesInADay = 24;
        counter.startHour = new TimeData { Hours = 6 };
        counter.currentHour = new TimeData { Hours = 6 };
        var days = time.AddComponent<DayCounter>();
        // Midnight turns the clock and passes a day (the inspector's persistent call).
        counter.onClockTurned.AddListener(_ => days.DayPass());
        Obj("CorruptionManager").AddComponent<CorruptionManager>();
        var npcs = Obj("NPCManager").AddComponent<NPCManager>();
        var buildings = Obj("Buildings").AddComponent<BuildingDispatcher>();
        var spawner = Obj("GodSpawner").AddComponent<GodSpawner>();
        spawner.networkPortal = Prefab(prefabs, "NetworkPortal", typeof(NetworkIdentity));

        // The rooms, laid out by the room manager, and the weather that travel reads.
        var rooms = Obj("RoomManager");
        var roomManager = rooms.AddComponent<RoomManager>();
        roomManager.roomList = data.Rooms(prefabs.transform);
        roomManager.worldContainer = Obj("World").transform;
        Obj("RoomDespawner").AddComponent<RoomDespawner>();
        var events = Obj("EventDirector").AddComponent<EventDirector>();
        events.rain.particle = Obj("Rain", events.gameObject).AddComponent<EventParticleController>();

        Obj("InvasionManager").AddComponent<Dravirel.Invasion.InvasionManager>();

        // The training dummies' places.
        for (int i = 1; i <= 3; i++) Obj("Dummy" + i).tag = "Dummy" + i;

        // The status effects' particles.
        var status = Obj("StatusConfigs").AddComponent<StatusConfigs>();
        foreach (var field in typeof(StatusConfigs).GetFields())
            if (field.FieldType == typeof(GameObject))
                field.SetValue(status, Prefab(prefabs, field.Name, typeof(ParticleSystem), typeof(StatusFollower)));

        // Death brings the hero back.
        Obj("HeroRespawner").AddComponent<Dravirel.Misc.HeroRespawner>();

        // Interface.
        Obj("DPS").AddComponent<NumberPerSecond>();
        var canvas = Obj("Canvas");
        WorldConnecting.Build(canvas);
        var notices = Obj("Notifications", canvas).AddComponent<InventoryNotificator>();
        notices.container = notices.gameObject;
        notices.prefab = NotificationPrefab(prefabs);
        notices.itemAudio = notices.gameObject.AddComponent<AudioSource>();
        notices.walletAudio = notices.itemAudio;

        // The session: the network manager with both transports and the hero prefabs.
        var disconnected = Obj("DisconnectedScreen", canvas);
        disconnected.SetActive(false);
        var saver = Obj("Saver").AddComponent<Saver>();
        var net = Obj("NetworkManager");
        var manager = net.AddComponent<MONNetworkManager>();
        manager.autoCreatePlayer = false;
        manager.timeCounter = counter;
        manager.saver = saver;
        manager.dcScreen = disconnected;
        manager.buildingDispatcher = buildings;
        manager.dummy = Prefab(prefabs, "TrainingDummy", typeof(NetworkIdentity));
        var hero = WorldHero.Build(prefabs);
        mon.NetworkManager = net;
        var steam = Obj("SteamTransport", net).AddComponent<FizzySteamworks>();
        var lan = Obj("LanTransport", net).AddComponent<TelepathyTransport>();
        mon.TelepathyTransport = lan;

        var holder = Obj("NonNetworkReferenceHolder").AddComponent<NonNetworkReferenceHolder>();
        holder.networkManager = manager;
        holder.steamTransporter = steam;
        holder.lanTransporter = lan;
        holder.npcManager = npcs;
        holder.saver = saver;

        WorldItems.Build(data, prefabs);
        WorldCombat.Build(prefabs);
        WorldInterface.Build(prefabs, hero);
        WorldBuffs.Build(prefabs, hero);
        // The HUD's level UI shows MAX at the level manager's cap.
        Object.FindObjectOfType<UIController_Leveling>().maxLvl = levels.maxLevel;
        WorldCombatParts.Build(prefabs, hero);
        WorldInventory.Build(prefabs);
        WorldRooms.Build(prefabs);
        WorldDungeonParts.Build();
        WorldEnemies.Build(prefabs, mon.entityDatabase, data.items);
        WorldEnemyTreeAndFlyKinds.Build();
        WorldGathering.Build(data, prefabs, roomManager, database, spawner, saver, counter);
        WorldGatheringBar.Build(prefabs);
        WorldCity.Build(data, prefabs, roomManager, manager, buildings, database);
        WorldNpcs.Build(prefabs);
        WorldSky.Build(prefabs, counter, days);
        WorldBossKraken.Build(prefabs);
        WorldBossIce.Build(prefabs);
        WorldBossCuca.Build(prefabs);
        WorldBossHell.Build(prefabs);
        WorldBossVeromus.Build(prefabs);
        WorldMisc.Build(hero);
        WorldUiParts.Build(prefabs);
        WorldDungeonUI.Build(prefabs, hero);
        WorldCheckpoints.Build(prefabs, counter, days);
        WorldBestiary.Build(prefabs);
        WorldUtilities.Build(prefabs);
        WorldInputParts.Build(hero);
        // The class variants copy the hero last, with all that the builders above gave it.
        WorldHeroClasses.Build(manager, hero);
        // Prefabs are assets, not scene objects; networked scene objects wait inactive until the server spawns them
        // (Mirror's scene post-process), while a prefab's parts stay as the prefab has them.
        foreach (Transform prefab in prefabs.transform) prefab.gameObject.hideFlags = HideFlags.NotEditable;
        foreach (var networked in Object.FindObjectsOfType<NetworkBehaviour>(true))
            if (networked.gameObject.hideFlags == HideFlags.None && !networked.transform.IsChildOf(prefabs.transform) && !kept.Contains(networked.gameObject)) networked.gameObject.SetActive(false);
    }

    /// <summary>One line of the pickup notices: its text, the adding/removing marks and a mark per rarity above Common.</summary>
    internal static GameObject NotificationPrefab(GameObject prefabs)
    {
        var go = Prefab(prefabs, "Notification");
        var n = go.AddComponent<InventoryNotification>();
        n.text = Obj("Text", go).AddComponent<TextMeshProUGUI>();
        n.adding = Obj("Adding", go);
        n.removing = Obj("Removing", go);
        n.rarities = new List<GameObject>();
        for (int i = 1; i <= 5; i++)
        {
            var mark = Obj("Rarity" + i, go);
            mark.SetActive(false);
            n.rarities.Add(mark);
        }
        return go;
    }

    /// <summary>Sets a private serialized field, as the loader does.</summary>
    internal static void Set(object target, string field, object value)
        => target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
            .SetValue(target, value);

    internal static GameObject Obj(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    internal static GameObject Prefab(GameObject prefabs, string name, params System.Type[] components)
    {
        var go = Obj(name, prefabs);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }
}
