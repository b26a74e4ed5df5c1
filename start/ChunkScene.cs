using System;
using System.Linq;
using Dravirel.DefinitiveNetwork;
using Dravirel.General;
using Dravirel.Network;
using Dravirel.World;
using Dravirel.World.Entities;
using Dravirel.World.Entities.Network;
using Mirror;
using Mirror.FizzySteam;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using ScriptableBiome = Dravirel.Scriptable.Biome;

/// <summary>
/// The chunk world of the Photon era, the scene "World" (the name CharacterSelector loads): the session of
/// DefinitiveNetwork (NonNetworkReferenceHolder starts the host; Network's OnStartServer readies the chunk
/// director; 5 s later it loads the saved hour and day), NetworkWorld which picks the seed and calls
/// WorldMaker.Init, MistsOfNoyah (catalogues, the saved world by seed), the time, the biome grid of WorldMaker
/// (Assets/Data/chunk-biomes.tsv, patterns in StreamingAssets/Biomes), the world and loaded chunk
/// repositories, the chunk manager (quadrants, instantiator, destroyer, director) and the entity objects
/// each Chunk looks up when it is made. The lobby of that era is in PhotonLobby.
/// </summary>
public static class ChunkScene
{
    public const string Name = "World";

    public static void Register()
    {
        SceneManager.Register(Name, Build);
        SceneManager.Register(PhotonLobby.Name, PhotonLobby.Build);
    }

    public static void Build()
    {
        var prefabs = Obj("(ChunkPrefabs)");
        prefabs.SetActive(false);

        // The game of this era: its catalogues, and the saved world it finds by the networked seed.
        var data = WorldData.Load();
        var game = Obj("MistsOfNoyah");
        game.tag = "MistsOfNoyah";
        var mon = game.AddComponent<Dravirel.Game.MistsOfNoyah>();
        mon.itemDatabase = data.items;
        mon.buffDatabase = data.buffs;
        mon.entityDatabase = data.Entities(prefabs.transform);
        mon.skillDatabase = data.skills;

        // Time and days (networked), which the server loads from the save once it has started.
        var time = Obj("TimeManager");
        time.tag = "TimeManager";
        var counter = time.AddComponent<Dravirel.Time.TimeCounter>();
        counter.minutesInADay = 24;
        counter.startHour = new Dravirel.Time.TimeData { Hours = 6 };
        counter.currentHour = new Dravirel.Time.TimeData { Hours = 6 };
        time.AddComponent<Dravirel.DayCycle.DayCounter>();

        // Chat, which each faction finds at its start.
        var chat = Obj("Chat");
        chat.tag = "Chat";
        chat.AddComponent<NetworkIdentity>();
        var chatUi = chat.AddComponent<Chat>();
        chatUi.inputField = Obj("Input", chat).AddComponent<TMP_InputField>();
        chatUi.history = Obj("History", chat);
        chatUi.historyFade = chat.AddComponent<CanvasGroup>();
        chatUi.inputFade = chatUi.inputField.gameObject.AddComponent<CanvasGroup>();

        // Repositories: every chunk of the world, and the chunks loaded now.
        var all = Obj("WorldChunks");
        all.tag = "WorldChunksRepository";
        all.AddComponent<ChunkQuadrantRepository>();
        var loaded = Obj("LoadedChunks");
        loaded.tag = "LoadedChunksRepository";
        loaded.AddComponent<ChunkRepository>();

        // The objects a chunk's entity holder finds when the chunk is made.
        var provider = Obj("EntityRepositoryProvider");
        provider.tag = "EntityRepositoryProvider";
        provider.AddComponent<EntityRepositoryProvider>();
        var instantiator = Obj("EntityInstantiator");
        instantiator.tag = "EntityInstantiator";
        instantiator.AddComponent<EntityInstantiator>();
        var index = Obj("ChunkEntityIndex");
        index.tag = "ChunkEntityIndex";
        index.AddComponent<ChunkEntityIndex>();
        var sync = Obj("ChunkEntitySynchronizer");
        sync.tag = "ChunkEntitySynchronizer";
        sync.AddComponent<PhotonView>();
        sync.AddComponent<ChunkEntitiesSynchronizer>();
        sync.AddComponent<ChunkEntitySyncRequester>();

        // The chunk manager: quadrants, the instantiator (chunks go under the biome confiner), the destroyer and
        // the director that streams chunks around the players.
        var confiner = Obj("BiomeConfiner");
        confiner.tag = "BiomeConfiner";
        confiner.AddComponent<Rigidbody2D>();
        var shape = confiner.AddComponent<CompositeCollider2D>();
        var chunks = Obj("ChunkManager");
        chunks.tag = "ChunkManager";
        var quadrants = chunks.AddComponent<QuadrantManager>();
        var updater = chunks.AddComponent<ConfinerUpdater>();
        updater.confiner = shape;
        var chunkInstantiator = chunks.AddComponent<ChunkInstantiator>();
        chunkInstantiator.confiner = confiner.transform;
        chunkInstantiator.confinerUpdater = updater;
        chunks.AddComponent<ChunkDestroyer>().confinerUpdater = updater;
        var director = chunks.AddComponent<ChunkChargeDirector>();
        chunks.AddComponent<ChunkManager>();

        // The world maker and its biome grid.
        var spawn = Obj("SpawnManager");
        spawn.tag = "SpawnManager";
        var maker = spawn.AddComponent<WorldMaker>();
        maker.factionPrefab = Prefab(prefabs, "Faction");
        maker.factionPrefab.AddComponent<Faction>();
        foreach (var row in WorldData.Table("chunk-biomes.tsv"))
            maker.biomes[int.Parse(row["order"]), int.Parse(row["vOrder"])] = Biome(row, prefabs);

        // The session: the network manager of this era with its transports, the client transform list and the
        // (stopped) mob spawner; the hero joins as the manager's player prefab.
        var net = Obj("NetworkManager");
        net.tag = "NetworkManager";
        var transforms = net.AddComponent<ClientTransformSync>();
        transforms.quadrantManager = quadrants;
        var finder = Obj("SpawnPathFinder").AddComponent<Dravirel.Spawn.SpawnPathFinder>();
        finder.clientTransforms = transforms;
        finder.Stop = true;
        var manager = net.AddComponent<Network>();
        manager.TransformSync = transforms;
        manager.TimeManager = counter;
        manager._chunkChargeDirector = director;
        manager.connectingView = Obj("ConnectingView");
        manager.charSelectionScreen = Obj("CharacterSelection");
        manager.charSelectionScreen.SetActive(false);
        manager.playerPrefab = Prefab(prefabs, "Hero", typeof(NetworkIdentity));
        manager.playerPrefab.tag = "Player";
        manager.autoCreatePlayer = true;
        var world = Obj("NetworkWorld");
        world.AddComponent<NetworkIdentity>();
        WorldScene.Set(manager, "_networkWorld", world.AddComponent<NetworkWorld>());
        WorldScene.Set(manager, "_spawnPathFinder", finder);
        var holder = Obj("NonNetworkReferenceHolder").AddComponent<NonNetworkReferenceHolder>();
        holder.networkManager = manager;
        holder.steamTransporter = Obj("SteamTransport", net).AddComponent<FizzySteamworks>();
        holder.lanTransporter = Obj("LanTransport", net).AddComponent<TelepathyTransport>();

        // Prefabs are assets; networked scene objects wait inactive until the server spawns them.
        foreach (Transform prefab in prefabs.transform) prefab.gameObject.hideFlags = HideFlags.NotEditable;
        world.SetActive(false);
        time.SetActive(false);
    }

    /// <summary>A biome asset from one row: its pattern files, and as many room prefabs of each kind as the row gives.</summary>
    static ScriptableBiome Biome(System.Collections.Generic.Dictionary<string, string> row, GameObject prefabs)
    {
        var biome = ScriptableObject.CreateInstance<ScriptableBiome>();
        biome.name = row["name"];
        biome.folderName = row["folder"];
        biome.faction = (FactionKind)Enum.Parse(typeof(FactionKind), row["faction"]);
        biome.patterns = row["patterns"].Split(',').Select(p => new ScriptableBiome.PatternFile { fileName = p.Trim(), percentage = 1 }).ToArray();
        foreach (var kind in new[] { "SurfacePassage", "Passage" })
        {
            int count = int.Parse(row[kind]);
            var rooms = new ScriptableBiome.ChunkRoom[count];
            for (int i = 0; i < count; i++)
                rooms[i] = new ScriptableBiome.ChunkRoom { roomPrefab = Room(prefabs, biome.name + " " + kind + " " + i) };
            typeof(ScriptableBiome).GetField(kind).SetValue(biome, rooms);
        }
        return biome;
    }

    /// <summary>A room: its ground, one chunk wide.</summary>
    static GameObject Room(GameObject prefabs, string name)
    {
        var room = Prefab(prefabs, name);
        var ground = Obj("Ground", room);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(BiomeFactory.CHUNKSIZE, 2);
        return room;
    }

    static GameObject Obj(string name, GameObject parent = null) => WorldScene.Obj(name, parent);

    static GameObject Prefab(GameObject prefabs, string name, params Type[] components) => WorldScene.Prefab(prefabs, name, components);
}
