using System;
using System.Globalization;
using System.Linq;
using Dravirel.DefinitiveNetwork;
using Dravirel.General;
using Dravirel.Network;
using Dravirel.World;
using Dravirel.World.Entities;
using Dravirel.World.Entities.Network;
using Dravirel.Treasures.Network;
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
        PhotonNetworkScene.Register();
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
        // Each turn of the clock at midnight passes a day.
        var days = time.AddComponent<Dravirel.DayCycle.DayCounter>();
        counter.onClockTurned.AddListener(_ => days.DayPass());

        // Chat, which each faction finds at its start.
        var chat = Obj("Chat");
        chat.tag = "Chat";
        chat.AddComponent<NetworkIdentity>();
        var chatUi = chat.AddComponent<Chat>();
        chatUi.inputField = Obj("Input", chat).AddComponent<TMP_InputField>();
        chatUi.history = Obj("History", chat);
        chatUi.historyFade = chat.AddComponent<CanvasGroup>();
        chatUi.inputFade = chatUi.inputField.gameObject.AddComponent<CanvasGroup>();
        // Its lines: up to 20 under the history, each a copy of the line prefab; the menus controller that a sent line closes.
        chatUi.messageLimit = 20;
        WorldInterface.HeroColors(chatUi);
        chatUi.mainParent = chat.AddComponent<RectTransform>();
        chatUi.textPrefab = Prefab(prefabs, "ChatLine", typeof(TextMeshProUGUI));
        Obj("Menus").AddComponent<Dravirel.UI.Navigation.GameMenusController>();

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

        // What each chunk entity finds when it is made or opened: the cooldown queue of the dynamic entities, the
        // chests' network parts and their expiration timers; then one pool of dynamic entities (a repository) per row
        // of Assets/Data/chunk-entities.tsv, which rooms mark with spots of that tag.
        var queue = Obj("DynamicEntityQueue");
        queue.tag = "DynamicEntityQueue";
        queue.AddComponent<DynamicEntityQueue>();
        var lootSync = Obj("LootSynchronizers");
        lootSync.tag = "LootSynchronizers";
        lootSync.AddComponent<PhotonView>();
        lootSync.AddComponent<ChestTimerSync>();
        lootSync.AddComponent<RequestToOpenChest>();
        lootSync.AddComponent<GrabItemOnChestSync>();
        // The master's answers to a player's open request (loot sent item by item) and to its closing of a chest.
        lootSync.AddComponent<Dravirel.Loot.Network.LootSynchronizer>();
        lootSync.AddComponent<CloseChestSync>();
        ChestWindow();
        var timers = Obj("ChunkEntityExpirationTimerManager");
        timers.tag = "ChunkEntityExpirationTimerManager";
        timers.AddComponent<ChunkEntityExpirationTimerManager>();
        entityRows = WorldData.Table("chunk-entities.tsv");
        var pools = new System.Collections.Generic.List<EntityRepository>();
        foreach (var row in entityRows)
        {
            var pool = provider.AddComponent<DynamicEntityRepository>();
            pool.tag = row["tag"];
            pool.entites.Add(Entity(row, prefabs));
            pools.Add(pool);
        }
        WorldScene.Set(provider.GetComponent<EntityRepositoryProvider>(), "dynamicEntitiesRepositories", pools);

        // The chunk manager: quadrants, the instantiator (chunks go under the biome confiner), the destroyer and
        // the director that streams chunks around the players.
        var confiner = Obj("BiomeConfiner");
        confiner.tag = "BiomeConfiner";
        confiner.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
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
        // (stopped) mob spawner; the hero joins as picked on the character selection screen (ChunkHeroKits.cs).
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
        var world = Obj("NetworkWorld");
        world.AddComponent<NetworkIdentity>();
        // The hero: its PlayerLoad, on the copy the local player owns, lists the players for the chunk director and
        // gives the hero its camera (copies owned by others become kinematic triggers).
        manager.playerPrefab = Prefab(prefabs, "Allure", typeof(NetworkIdentity), typeof(Rigidbody2D), typeof(CapsuleCollider2D), typeof(PhotonView), typeof(Unit));
        manager.playerPrefab.tag = "Player";
        var unit = manager.playerPrefab.GetComponent<Unit>();
        unit.hp = 100;
        unit.physicAttack = 100;
        unit.shouldHaveDespawner = false;
        ChunkHero.Build(manager.playerPrefab);
        ChunkMover.Build(manager.playerPrefab);
        manager.playerPrefab.AddComponent<PlayerLoad>().cinemachine = Prefab(prefabs, "PlayerCamera", typeof(Cinemachine.CinemachineVirtualCamera));
        HeroLoad(game, manager.playerPrefab, world.AddComponent<NetworkWorld>(), prefabs);
        WorldMisc.Chunk(manager.playerPrefab.GetComponent<PlayerLoad>().cinemachine);
        manager.autoCreatePlayer = false;
        WorldScene.Set(manager, "_networkWorld", world.GetComponent<NetworkWorld>());
        WorldScene.Set(manager, "_spawnPathFinder", finder);
        var holder = Obj("NonNetworkReferenceHolder").AddComponent<NonNetworkReferenceHolder>();
        holder.networkManager = manager;
        holder.steamTransporter = Obj("SteamTransport", net).AddComponent<FizzySteamworks>();
        holder.lanTransporter = Obj("LanTransport", net).AddComponent<TelepathyTransport>();

        ChunkGates.Build(mon, manager.playerPrefab, world.GetComponent<NetworkWorld>());
        ChunkGathering.Build(prefabs);
        ChunkHero.Thorns(mon, prefabs);
        ChunkSkillBar.Build(mon, manager.playerPrefab, GameObject.Find("HUD"), prefabs);
        ChunkBuffBar.Build(GameObject.Find("HUD"), prefabs);
        ChunkUiParts.Build();
        ChunkOldCrafting.Build(GameObject.Find("HUD"), UnityEngine.Object.FindObjectOfType<Dravirel.Navigation.TabController>());
        ChunkParts.Build(prefabs, manager.playerPrefab, transforms);
        ChunkCombat.Build(mon, manager.playerPrefab, prefabs);
        ChunkHeroCombat.Build(mon, manager.playerPrefab, prefabs);
        ChunkUtilities.Build(prefabs);
        ChunkEntities.Build(prefabs, mon, manager.playerPrefab);
        ChunkFactions.Build(prefabs);
        ChunkSync.Build();
        ChunkEvents.Build(mon, manager.playerPrefab, prefabs);
        ChunkAcidBee.Build(prefabs);
        ChunkBoar.Build(prefabs);
        ChunkHeroKits.Build(manager, mon, prefabs);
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

    /// <summary>A room: its ground, one chunk wide with its top 1 below the room's corner, and a spot for each kind of chunk entity.</summary>
    static GameObject Room(GameObject prefabs, string name)
    {
        var room = Prefab(prefabs, name);
        var ground = Obj("Ground", room);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(BiomeFactory.CHUNKSIZE, 2);
        ground.transform.localPosition = new Vector3(BiomeFactory.CHUNKSIZE / 2f, -2, 0);
        ground.layer = ChunkHero.GroundLayer;
        foreach (var row in entityRows)
        {
            var spot = Obj(row["name"] + "Spot", room);
            spot.tag = row["tag"];
            spot.transform.localPosition = new Vector3(float.Parse(row["x"], CultureInfo.InvariantCulture), 1, 0);
        }
        return room;
    }

    static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> entityRows;

    /// <summary>The chest's loot window, which a chest finds through the UI manager: a grid of item slots (icon, amount,
    /// rarity overlays) under the window's controller, with the inventory the slots hand items to.</summary>
    static void ChestWindow()
    {
        var inventory = Obj("Inventory");
        inventory.tag = "Inventory";
        var manipulator = inventory.AddComponent<Dravirel.Inventory.InventoryManipulator>();
        manipulator.inventory = inventory.AddComponent<Dravirel.Inventory.Inventory>();
        var audio = Obj("LootAudio", inventory).AddComponent<Project.Framework.Sound.LootAudio>();
        audio.source = audio.gameObject.AddComponent<AudioSource>();
        audio.sfx = AudioClip.Create("loot", 22050, 1, 44100, false);
        manipulator.lootAudio = audio;
        var ui = Obj("UI");
        ui.tag = "UIManager";
        var events = Obj("EventSystem", ui).AddComponent<UnityEngine.EventSystems.EventSystem>();
        var window = Obj("ChestWindow", ui);
        var controller = window.AddComponent<Dravirel.UI.ChestUIController>();
        controller.eventSystem = events;
        controller.expirationTimeFillbar = Obj("Time", window).AddComponent<UnityEngine.UI.Image>();
        controller.closeChestSync = GameObject.FindGameObjectWithTag("LootSynchronizers").GetComponent<CloseChestSync>();
        var grid = Obj("Grid", window).AddComponent<Dravirel.UI.ItemGridItemSlotProvider>();
        for (int i = 0; i < 8; i++)
        {
            var slot = Obj("Slot" + i, grid.gameObject).AddComponent<Dravirel.UI.ItemSlot>();
            slot.itemImage = Obj("Icon", slot.gameObject);
            slot.itemImage.AddComponent<UnityEngine.UI.Image>();
            slot.itemAmount = Obj("Amount", slot.gameObject);
            slot.itemAmount.AddComponent<UnityEngine.UI.Text>();
            slot.itemRaritiesContainer = Obj("Rarities", slot.gameObject);
            grid.itemSlots.Add(slot);
        }
        controller._itemGridProvider = grid;
        controller.firstNavigationElement = grid.itemSlots[0].gameObject;
        ChunkBag.Selectors(grid, events);
        var provider = window.AddComponent<Dravirel.UI.ItemGridProvider>();
        provider.itemGrid = grid;
        // Cancel takes all the loot into the inventory (through the manipulator) and closes; Confirm takes the selected slot's.
        var grabber = window.AddComponent<Dravirel.UI.ItemSlotGrabber>();
        grabber.eventSystem = events;
        grabber._itemGridProvider = provider;
        grabber._controller = controller;
        grabber.inventoryManipulator = manipulator;
        window.SetActive(false);
        ui.AddComponent<Dravirel.UI.UIProvider>().chestLootWindow = new Dravirel.UI.UIPartial { gameObject = window, controller = controller };
        controller.UIManager = ui.AddComponent<Dravirel.UI.UIManager>();
        ChunkCrafting.Build(ui, events, manipulator);
        ChunkBag.Build(ui, events, manipulator);
    }

    /// <summary>What the hero's PlayerLoad and Unit find on the local player's start: its Level and Wallet, the level
    /// curve, the HUD's health and mana bars, its notices, the bag (the inventory window the Inventory object reads by child position,
    /// its InventoryState), the storage of nine 48-slot tabs, the autosave, the tutorial chain, the power-up save and the
    /// radial shortcut menu; the saves are keyed by the NetworkWorld's id.</summary>
    static void HeroLoad(GameObject game, GameObject hero, NetworkWorld world, GameObject prefabs)
    {
        hero.AddComponent<Dravirel.RPG.Level>();
        hero.AddComponent<Dravirel.Economy.Wallet>();
        game.AddComponent<Dravirel.RPG.LevelManager>().xpCurve = AnimationCurve.Linear(1, 100, 50, 50000);
        var camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var hud = Obj("HUD");
        hud.AddComponent<Dravirel.UI.DataBinding.Contexts.HeroHPBarContext>();
        ChunkHero.Portrait(hud);
        foreach (var (name, tag, mana) in new[] { ("HPBar", "PlayerHealthBar", false), ("ManaBar", "PlayerManaBar", true) })
        {
            var bar = Obj(name, hud).AddComponent<Dravirel.Combat.UI.HeroHealthBar>();
            bar.tag = tag;
            bar.isManaBar = mana;
            bar.bar = Obj("Fill", bar.gameObject).AddComponent<UnityEngine.UI.Image>();
            bar.delayedBar = Obj("Trail", bar.gameObject).AddComponent<UnityEngine.UI.Image>();
            bar.delayedBarTime = 0.05f;
            bar.HPText = Obj("Text", bar.gameObject).AddComponent<TextMeshProUGUI>();
        }
        var notificator = Obj("Notificator", hud);
        notificator.tag = "Notificator";
        var notices = notificator.AddComponent<Dravirel.UI.Inventory.InventoryNotificator>();
        notices.container = notificator;
        notices.prefab = WorldScene.NotificationPrefab(prefabs);
        notices.itemAudio = notices.walletAudio = notificator.AddComponent<AudioSource>();

        // The bag window (closed): tabs, the character panel with its three equipment slots, the grids, and at child 10
        // the enchanting overlays (disenchant, enchant at children 2 and 3).
        var owner = GameObject.FindGameObjectWithTag("Inventory");
        owner.GetComponent<Dravirel.Inventory.InventoryManipulator>().notificator = notices;
        var bag = owner.AddComponent<Dravirel.Item.Inventory>();
        bag.inventory = Obj("InventoryWindow", hud);
        bag.inventory.SetActive(false);
        Obj("Tabs", bag.inventory);
        var character = Obj("Character", bag.inventory);
        Obj("Portrait", character);
        ChunkBag.Stats(Obj("Stats", character));
        var equipment = Obj("Equipment", character);
        foreach (var slot in new[] { "Weapon", "Chest", "Helmet" }) ItemSlot(slot, equipment);
        bag.itemGrid = Obj("ItemGrid", bag.inventory);
        for (int i = 0; i < 30; i++) ItemSlot("Slot" + i, bag.itemGrid);
        bag.acessoriesGrid = Obj("AccessoriesGrid", bag.inventory);
        for (int i = 0; i < 4; i++) ItemSlot("Slot" + i, bag.acessoriesGrid);
        for (int i = 4; i < 10; i++) Obj("Panel" + i, bag.inventory);
        var enchanting = Obj("Enchanting", bag.inventory);
        foreach (var part in new[] { "Background", "Title", "Disenchant", "Enchant" }) Obj(part, enchanting);
        ChunkBag.Actions(bag.inventory);
        bag.shortcuts = new System.Collections.Generic.List<Dravirel.Item.UI.Slot>();
        bag.tests = new System.Collections.Generic.List<Dravirel.Item.TestItens>();
        var state = owner.AddComponent<Dravirel.UI.Inventory.InventoryState>();
        state.Inventory = owner;
        state.world = world;

        // Storage: nine tab headers (buy, owned, current marker) beside nine grids of 48 slots, closed.
        var storageWindow = Obj("StorageWindow", hud);
        storageWindow.SetActive(false);
        var headers = Obj("Tabs", storageWindow);
        var storage = Obj("Storage").AddComponent<Dravirel.Item.Storage>();
        storage.itemGrid = Obj("Grids", storageWindow);
        for (int t = 0; t < 9; t++)
        {
            var header = Obj("Tab" + t, headers);
            Obj("Buy", header).AddComponent<UnityEngine.UI.Button>();
            Obj("Owned", header).AddComponent<UnityEngine.UI.Button>().gameObject.SetActive(false);
            Obj("Current", header).SetActive(t == 0);
            var grid = Obj("Grid" + t, storage.itemGrid);
            grid.SetActive(t == 0);
            for (int i = 0; i < 48; i++) ItemSlot("Slot" + i, grid);
        }

        var saves = Obj("Saves");
        var autosaving = Obj("AutosavingNotice", hud);
        var autosave = saves.AddComponent<Dravirel.Save.Autosave>();
        autosave.autosavingUI = autosaving;
        autosave.networkWorld = world;
        saves.AddComponent<Dravirel.Save.PowerUpSave>().networkWorld = world;

        // The tutorial: one quest, gather wood (its reward 50 copper), whose objective lines go under the tutorial panel.
        var tutorial = saves.AddComponent<Dravirel.Quests.Misc.TutorialChain>();
        tutorial.networkWorld = world;
        tutorial.tutorialUI = Obj("Tutorial", hud);
        tutorial.objective = Prefab(prefabs, "ObjectiveLine", typeof(Dravirel.Quests.ObjectiveUI));
        var line = tutorial.objective.GetComponent<Dravirel.Quests.ObjectiveUI>();
        line.title = Obj("Title", line.gameObject).AddComponent<TextMeshProUGUI>();
        line.description = Obj("Description", line.gameObject).AddComponent<TextMeshProUGUI>();
        var wood = ScriptableObject.CreateInstance<Dravirel.Item.Scriptable.Item>();
        wood.name = wood.ID = wood.key = "wood";
        var quest = ScriptableObject.CreateInstance<Dravirel.Quests.Scriptable.Quest>();
        quest.title = "Gather wood";
        quest.monetaryReward = 50;
        quest.objectives.Add(new Dravirel.Quests.Scriptable.Objective { Type = Dravirel.Quests.Scriptable.ObjectiveType.CollectItem, item = wood, howMany = 5 });
        tutorial.quests.Add(quest);

        // The radial shortcut menu: a ring of eight shortcut slots around the selector.
        var menu = Obj("RadialMenu", hud);
        var shortcut = Obj("Shortcut", menu);
        shortcut.SetActive(false);
        var radial = menu.AddComponent<RadialController>();
        radial.shortcut = shortcut;
        radial.mainCamera = camera.GetComponent<Camera>();
        var ring = Obj("Ring", shortcut);
        radial.radialLayout = ring.AddComponent<Doozy.Engine.Layouts.RadialLayout>();
        radial.holder = Obj("Holder", shortcut);
        radial.selector = Obj("Selector", radial.holder);
        radial.selectorPadding = 8;
        radial.buttons = new System.Collections.Generic.List<UnityEngine.UI.Button>();
        radial.slots = new System.Collections.Generic.List<Dravirel.Item.UI.Slot>();
        for (int i = 0; i < 8; i++) radial.buttons.Add(ItemSlot("Slot" + i, ring).GetComponent<UnityEngine.UI.Button>());
    }

    /// <summary>An inventory slot: a button with its icon, placeholder, selection frame (child 2), favourite mark, amount
    /// and level texts and four rarity frames.</summary>
    internal static Dravirel.Item.UI.Slot ItemSlot(string name, GameObject parent)
    {
        var go = Obj(name, parent);
        go.AddComponent<UnityEngine.UI.Button>();
        var slot = go.AddComponent<Dravirel.Item.UI.Slot>();
        slot.itemSprite = Obj("Icon", go).AddComponent<UnityEngine.UI.Image>();
        slot.itemSprite.gameObject.SetActive(false);
        slot.placeHolder = Obj("PlaceHolder", go);
        Obj("Selected", go).SetActive(false);
        slot.favorite = Obj("Favorite", go);
        slot.favorite.SetActive(false);
        slot.itemAmount = Obj("Amount", go).AddComponent<TextMeshProUGUI>();
        slot.itemLevel = Obj("Level", go).AddComponent<TextMeshProUGUI>();
        var rarities = Obj("Rarities", go);
        for (int r = 1; r <= 4; r++)
        {
            var frame = Obj("Rarity" + r, rarities);
            frame.SetActive(false);
            slot.rarities.Add(frame);
        }
        return slot;
    }

    static readonly Sprite Blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    /// <summary>A dynamic chunk entity from one row: its prefab (a chest: a blank sprite, a trigger 4 by 4 that reaches down
    /// to the hero standing at it, the loot its provider rolls from the row's item, of the row's type) and how many of it may be out at once.</summary>
    static Dravirel.Scriptable.DynamicChunkEntity Entity(System.Collections.Generic.Dictionary<string, string> row, GameObject prefabs)
    {
        var prefab = Prefab(prefabs, row["name"]);
        prefab.AddComponent<SpriteRenderer>().sprite = Blank;
        var reach = prefab.AddComponent<BoxCollider2D>();
        (reach.isTrigger, reach.size) = (true, new Vector2(4, 4));
        prefab.AddComponent<Dravirel.Loot.Loot>();
        prefab.AddComponent<Dravirel.Treasures.Chest>();
        var item = ScriptableObject.CreateInstance<Dravirel.Scriptable.Item>();
        item.name = row["loot"];
        item.type = (Dravirel.Item.ItemType)Enum.Parse(typeof(Dravirel.Item.ItemType), row["lootType"]);
        item.stackable = true;
        prefab.AddComponent<Dravirel.Loot.LootProvider>().loots.Add(new Dravirel.Loot.LootInfo
        {
            name = row["loot"], item = item, percentage = float.Parse(row["lootPercentage"], CultureInfo.InvariantCulture),
            minAmount = int.Parse(row["lootMin"]), maxAmount = int.Parse(row["lootMax"]),
        });
        var entity = ScriptableObject.CreateInstance<Dravirel.Scriptable.DynamicChunkEntity>();
        entity.name = row["name"];
        entity.type = (ChunkEntityType)Enum.Parse(typeof(ChunkEntityType), row["type"]);
        entity.prefab = prefab;
        entity.maxActive = int.Parse(row["maxActive"]);
        entity.spawnProbability = float.Parse(row["spawnProbability"], CultureInfo.InvariantCulture);
        entity.expirationTime = float.Parse(row["expirationTime"], CultureInfo.InvariantCulture);
        return entity;
    }

    static GameObject Obj(string name, GameObject parent = null) => WorldScene.Obj(name, parent);

    static GameObject Prefab(GameObject prefabs, string name, params Type[] components) => WorldScene.Prefab(prefabs, name, components);
}
