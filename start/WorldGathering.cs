/*
 * Sets up the world's gathering, fishing, farming and quest content by adding components to
 * prefabs and scene objects. Build runs in order: ItemAssets reads gathering.tsv into the item
 * catalogue and returns every catalogue item keyed by id, and each later step (resources, chest,
 * fishes, seeds, quest rewards and milestone chests) looks items up there, so a missing id throws
 * KeyNotFoundException. Scene singletons such as CombatExchange, CombatUIConfig, SunMoon and
 * BiomeGPS are reused when found and made otherwise. BuildHero is separate and gives the hero
 * prefab its gather trigger, Gathering and FishingController.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Dravirel;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.Item.Scriptable;
using Dravirel.Misc;
using Dravirel.RPG;
using Dravirel.Rooms;
using Dravirel.SpawnSystem;
using Dravirel.UI.Controllers;
using Dravirel.UI.General;
using Dravirel.UI.RPG;
using Dravirel.UI.Visualizers;
using Mirror;
using MoreMountains.Feedbacks;
using Project.Framework.Fishing;
using Project.Framework.Items;
using Project.Framework.Quest;
using SensorToolkit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Gathering, fishing, farming and quests in the world scene: the tutorial room's biome (trees, ores,
/// herbs, chests and fishes on cards, a floor and a fishing spot), the dropped-item prefab, the farm plot, the
/// quest catalogue (Assets/Data/quests.tsv) with its UI, and the hero's gathering and fishing parts.</summary>
public static class WorldGathering
{
    /// <summary>
    /// Layer of the floors made here; the dropped item's ground sensor detects only this layer,
    /// through the mask 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int GroundLayer = 8;
    /// <summary>
    /// Build takes the first room with this id, and First throws InvalidOperationException when the
    /// room list has none.
    /// </summary>
    public const string Room = "tutorial";
    /// <summary>
    /// One value is given both to the city's plot and to the farm window's menu, so the two stay
    /// matched.
    /// </summary>
    public const string FarmTag = "Farm";

    /// <summary>The hero's parts: the gather check (a trigger around it), Gathering and the fishing rod.</summary>
    public static void BuildHero(GameObject hero)
    {
        // A body is added only when the hero has none, so one set up elsewhere keeps its type.
        if (hero.GetComponent<Rigidbody2D>() == null) hero.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var animator = hero.GetComponent<Animator>() ?? hero.AddComponent<Animator>();
        var gathering = hero.AddComponent<Gathering>();
        // Gathering and the FishingController below are handed the same Animator.
        WorldScene.Set(gathering, "_animator", animator);
        gathering.OnHitFeedback = hero.AddComponent<MMFeedbacks>();
        // The check is a child object, so its 1.5 by 1 trigger stays apart from the hero's own
        // colliders; GatherCheck gets a link back to its Gathering.
        var check = WorldScene.Obj("GatherCheck", hero);
        var area = check.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = new Vector2(1.5f, 1f);
        gathering.gatherCheck = check.AddComponent<GatherCheck>();
        gathering.gatherCheck.gathering = gathering;

        var fishing = hero.AddComponent<FishingController>();
        WorldScene.Set(fishing, "_animator", animator);
        fishing.actionTime = new MinMaxRangeFloat { min = 1f, max = 1.5f };
    }

    public static void Build(WorldData data, GameObject prefabs, RoomManager rooms, Database database, Dravirel.Helpers.GodSpawner spawner, Saver saver, Dravirel.Time.TimeCounter time)
    {
        var items = ItemAssets(data, database);

        // Combat exchange (XP to all near), the drop prefab and the popups.
        if (Object.FindObjectOfType<CombatExchange>() == null)
        {
            // Made only when the scene has none, with a NetworkIdentity for Mirror.
            var exchange = WorldScene.Obj("CombatExchange");
            exchange.AddComponent<NetworkIdentity>();
            exchange.AddComponent<CombatExchange>();
        }
        var ui = Object.FindObjectOfType<CombatUIConfig>() ?? WorldScene.Obj("CombatUIConfig").AddComponent<CombatUIConfig>();
        // Each field is filled only while empty, so values already set on a found CombatUIConfig
        // are kept.
        if (ui.IngameCanvas == null) ui.IngameCanvas = WorldScene.Obj("IngameCanvas").transform;
        if (ui.physicalDamagePopup == null) ui.physicalDamagePopup = PopupPrefab(prefabs);
        if (ui.ItemEntity == null) ui.ItemEntity = ItemEntityPrefab(prefabs);
        WorldScene.Obj("GatheringBallons").AddComponent<GatheringBallonsManager>();

        // The tutorial room: a floor, the gathering cards, a fishing spot and the biome.
        var room = rooms.roomList.rooms.First(r => r.id == Room).prefab;
        // GetChild(0) needs the room prefab to have a child; the floor sits 1 unit below that
        // child's origin and is 60 units wide.
        var content = room.transform.GetChild(0).gameObject;
        var floor = WorldScene.Obj("Floor", content);
        floor.layer = GroundLayer;
        floor.transform.localPosition = new Vector3(0, -1f, 0);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(60f, 1f);
        // The cards hang under the room itself, not under its content child, at x = 5, 10, 20 and
        // -10.
        var cards = WorldScene.Obj("cards", room);
        Card(cards, GatheringCardType.Tree, 5f);
        Card(cards, GatheringCardType.Ore, 10f);
        Card(cards, GatheringCardType.Herb, 20f);
        Card(cards, GatheringCardType.Treasure, -10f);
        var biome = Biome(room);
        // Worked values: a tree drops 2 to 4 wood with 30 hp and 20 xp, an ore 1 to 2 ore with 60
        // hp and 30 xp, a herb exactly 1 herb with 10 hp and 10 xp; each record's chance comes
        // from gathering-records.tsv.
        biome.trees.Add(Record(Resource(prefabs, "Tree", GatherKind.Tree, items["wood"], 2, 4, 30f, 20)));
        biome.ores.Add(Record(Resource(prefabs, "Ore", GatherKind.Ore, items["ore"], 1, 2, 60f, 30)));
        biome.herbs.Add(Record(Resource(prefabs, "Herb", GatherKind.Herb, items["herb"], 1, 1, 10f, 10)));
        biome.chests.Add(Record(Chest(prefabs, items["wood"])));

        // The city: a floor, a lake at its spawn point (day and night fishes) and a farm plot.
        var city = rooms.roomList.rooms.First(r => r.id == "city").prefab;
        // The city gets the same 60-unit floor as the tutorial room.
        var cityContent = city.transform.GetChild(0).gameObject;
        var cityFloor = WorldScene.Obj("Floor", cityContent);
        cityFloor.layer = GroundLayer;
        cityFloor.transform.localPosition = new Vector3(0, -1f, 0);
        cityFloor.AddComponent<BoxCollider2D>().size = new Vector2(60f, 1f);
        // The lake is found by its Fishing tag and a 4 by 2 trigger.
        var spot = WorldScene.Obj("Lake", cityContent);
        spot.tag = "Fishing";
        var water = spot.AddComponent<BoxCollider2D>();
        water.isTrigger = true;
        water.size = new Vector2(4f, 2f);
        var lake = Biome(city);
        // Both lake fishes have a drop chance of 100; the moonfish is flagged to spawn only at
        // night.
        lake.fishes.Add(new FishData { lootObject = items["carp"], dropChance = 100f, xp = 50 });
        lake.fishes.Add(new FishData { lootObject = items["moonfish"], dropChance = 100f, xp = 80, spawnOnlyOnNight = true });
        // Travel shows or hides the sky before it hands the room's biome to the GPS.
        if (Object.FindObjectOfType<SunMoon>() == null)
        {
            // The sky shares the TimeCounter passed to Build, and gets its own camera and sun,
            // moon and star children.
            var sky = WorldScene.Obj("SunMoon");
            var sunMoon = sky.AddComponent<SunMoon>();
            sunMoon.timeCounter = time;
            sunMoon.camera = sky.AddComponent<Camera>();
            sunMoon.sun = WorldScene.Obj("Sun", sky);
            sunMoon.moon = WorldScene.Obj("Moon", sky);
            sunMoon.stars = WorldScene.Obj("Stars", sky);
        }
        // The boot joins the global fishes even when an existing BiomeGPS is reused, so each Build
        // call adds one more.
        var gps = Object.FindObjectOfType<BiomeGPS>() ?? WorldScene.Obj("BiomeGPS").AddComponent<BiomeGPS>();
        gps.globalFishes.Add(new FishData { lootObject = items["boot"], dropChance = 100f, xp = 5 });

        // Farming: the seed list and a plot in the city.
        var seeds = WorldScene.Obj("FarmSeedDatabase").AddComponent<FarmSeedDatabase>();
        // Seeds are taken from the whole catalogue, so any item with a farmSeed joins, not only
        // the rows of gathering.tsv.
        foreach (var item in items.Values.Where(i => i.farmSeed != null)) seeds.seeds.Add(item.farmSeed);
        var plot = WorldScene.Obj("FarmSlot", cityContent);
        plot.tag = FarmTag;
        // The plot sits 6 units left of the city content's origin, with a 1.5 by 1 trigger and the
        // id plot1.
        plot.transform.localPosition = new Vector3(-6f, 0f, 0f);
        plot.AddComponent<SpriteRenderer>();
        var soil = plot.AddComponent<BoxCollider2D>();
        soil.isTrigger = true;
        soil.size = new Vector2(1.5f, 1f);
        plot.AddComponent<FarmSlot>().id = "plot1";
        FarmWindow();

        // Quests runs after ItemAssets because reward items and chest loot are looked up in its
        // dictionary.
        Quests(items, prefabs, spawner, saver);

        // The achievements' counters (no Steam: they only count in the save).
        WorldScene.Obj("NoyahAchievements").AddComponent<NoyahAchievements>().saver = saver;
    }

    /// <summary>The farm window that Interaction opens on an empty plot: the inventory's seeds, a right click plants one.</summary>
    static void FarmWindow()
    {
        var canvas = GameObject.Find("Canvas");
        var farm = WorldScene.Obj("Farm", canvas);
        var ui = WorldItems.Controller<UIController_Farm>(canvas);
        var list = WorldScene.Obj("Items", WorldScene.Obj("Window", farm));
        // One item stack per inventory slot, named Item0 up to one less than the inventory size.
        for (int i = 0; i < PlayerInventory.inventorySize; i++) ui.itemStacks.Add(WorldItems.Stack("Item" + i, list));
        WorldItems.Menu("farm", FarmTag, farm);
    }

    /// <summary>The gathering items (Assets/Data/gathering.tsv) join the item catalogue; seeds get their farm seed.</summary>
    static Dictionary<string, Item> ItemAssets(WorldData data, Database database)
    {
        // One 1 by 1 sprite is shared by every item and by all three growth stages of each seed.
        var blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        foreach (var row in Rows("gathering.tsv"))
        {
            var item = ScriptableObject.CreateInstance<Item>();
            item.name = item.ID = row[0];
            // Enum.Parse matches the second column by name and throws ArgumentException when no
            // ItemType has it.
            item.type = (Dravirel.Item.ItemType)System.Enum.Parse(typeof(Dravirel.Item.ItemType), row[1]);
            item.stackable = true;
            item.defaultTitle = row[2];
            item.sprite = blank;
            // Split keeps empty fields, so a trailing tab gives an empty fourth column; only a
            // non-empty one makes the item a seed, and its growth value is parsed invariantly so
            // that 1.5 reads the same in every locale.
            if (row.Length > 3 && row[3].Length > 0)
            {
                var seed = ScriptableObject.CreateInstance<Dravirel.FarmSeed>();
                seed.itemId = item.ID;
                seed.growthValue = float.Parse(row[3], CultureInfo.InvariantCulture);
                seed.sprites = new List<Sprite> { blank, blank, blank };
                // The crop is left null here because it may be declared on a later row; the second
                // pass below fills it, always 3 of it at chance 100.
                seed.loot = new List<LootSet> { new LootSet { item = null, minAmount = 3, maxAmount = 3, chance = 100f } };
                item.farmSeed = seed;
            }
            data.items.items.Add(item);
            database.items.Add(item);
        }
        // ToDictionary throws on a duplicate id; the second pass assumes that any row with a fifth
        // column also has a growth value in the fourth, or farmSeed is null there.
        var all = data.items.items.ToDictionary(i => i.ID);
        // A seed's crop is named in the fifth column.
        foreach (var row in Rows("gathering.tsv").Where(r => r.Length > 4))
            all[row[0]].farmSeed.loot[0].item = all[row[4]];
        return all;
    }

    /// <summary>The room's biome, made when the room has none yet.</summary>
    static BiomeSpawn Biome(GameObject room)
    {
        // The room prefab must carry RoomData; its spawn data is made once and reused by later
        // calls for the same room.
        var data = room.GetComponent<RoomData>();
        if (data.spawnData == null) data.spawnData = ScriptableObject.CreateInstance<BiomeSpawn>();
        return data.spawnData;
    }

    static void Card(GameObject cards, GatheringCardType type, float x)
    {
        // The card's name comes from the enum, for example TreeCard.
        var card = WorldScene.Obj(type + "Card", cards);
        card.transform.localPosition = new Vector3(x, 0, 0);
        card.AddComponent<GatheringCard>().type = type;
    }

    /// <summary>A resource's record, with its chance from gathering-records.tsv (where a roll fails, a citizen appears).</summary>
    static GatheringRecord Record(GameObject resource) => new GatheringRecord
    {
        resource = resource,
        chance = float.Parse(Rows("gathering-records.tsv").First(r => r[0] == resource.name)[1], CultureInfo.InvariantCulture),
    };

    static GameObject Resource(GameObject prefabs, string name, GatherKind kind, Item loot, int min, int max, float hp, int xp)
    {
        // Unlike the chest, the tree, ore and herb prefabs carry a NetworkIdentity.
        var go = WorldScene.Prefab(prefabs, name, typeof(NetworkIdentity), typeof(SpriteRenderer));
        go.tag = "Gatherable";
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        var g = go.AddComponent<Gatherable>();
        g.type = kind;
        g.hp = hp;
        g.xp = xp;
        g.hitFeedback = go.AddComponent<MMFeedbacks>();
        // One MMFeedbacks component serves as both the hit and the death feedback.
        g.dieFeedback = g.hitFeedback;
        g.loot.Add(new LootSet { item = loot, minAmount = min, maxAmount = max, chance = 100f });
        return go;
    }

    static GameObject Chest(GameObject prefabs, Item loot)
    {
        var go = WorldScene.Prefab(prefabs, "Chest", typeof(SpriteRenderer));
        go.tag = "Gatherable";
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var c = go.AddComponent<GatherableChest>();
        c.hp = 100f;
        c.hitFeedback = c.dieFeedback = go.AddComponent<MMFeedbacks>();
        // The chest always yields 5 of its item.
        c.loot.Add(new LootSet { item = loot, minAmount = 5, maxAmount = 5, chance = 100f });
        return go;
    }

    /// <summary>A dropped item: a falling body, a ground sensor and, as first child, the pickup area.</summary>
    static GameObject ItemEntityPrefab(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "ItemEntity");
        var sprite = go.AddComponent<SpriteRenderer>();
        var rb = go.AddComponent<Rigidbody2D>();
        var body = go.AddComponent<BoxCollider2D>();
        body.size = new Vector2(0.3f, 0.3f);
        var sensor = go.AddComponent<RangeSensor2D>();
        sensor.SensorRange = 0.3f;
        // The sensor reaches 0.3 units and sees only ground-layer colliders; the 1 by 1 pickup
        // trigger is a child, kept apart from the 0.3 body box.
        sensor.DetectsOnLayers = 1 << GroundLayer;
        var area = WorldScene.Obj("Area", go);
        var trigger = area.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = new Vector2(1f, 1f);
        area.AddComponent<LootEntityArea>();
        var entity = go.AddComponent<ItemEntity>();
        // The renderer, body collider and Rigidbody2D made above are handed to the entity.
        WorldScene.Set(entity, "_spriteRenderer", sprite);
        WorldScene.Set(entity, "_collider", body);
        WorldScene.Set(entity, "_rb2d", rb);
        entity.X = new Dravirel.Scriptable.MinMaxRange { min = -20, max = 20 };
        entity.Y = new Dravirel.Scriptable.MinMaxRange { min = 40, max = 80 };
        return go;
    }

    static GameObject PopupPrefab(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "DamagePopup");
        var popup = go.AddComponent<DamagePopup>();
        // The popup's text lives on a child, whose transform is kept as textTransform.
        popup.text = WorldScene.Obj("Text", go).AddComponent<TextMeshProUGUI>();
        popup.textTransform = popup.text.transform;
        return go;
    }

    /// <summary>The quests (Assets/Data/quests.tsv: id, level, link, title, money, xp, steps "Type:id:n;..",
    /// reward items "id:n;..") and the quest window with its list, rewards button and five milestone chests.</summary>
    static void Quests(Dictionary<string, Item> items, GameObject prefabs, Dravirel.Helpers.GodSpawner spawner, Saver saver)
    {
        var go = WorldScene.Obj("Quests");
        var database = go.AddComponent<QuestDatabase>();
        var manager = go.AddComponent<QuestManager>();
        foreach (var row in Rows("quests.tsv"))
        {
            // The title is used as the description as well, and the id as the translation id.
            var quest = new QuestState
            {
                id = row[0], questLink = row[2], defaultTitle = row[3], defaultDescription = row[3], translationId = row[0],
                moneyAmount = int.Parse(row[4]), xpAmount = int.Parse(row[5]),
            };
            // Each step needs three colon-separated parts because the count is always parsed:
            // Kill:slime:4 sets enemy slime and amount 4, and an Enchant step uses only its count,
            // ignoring the middle part.
            foreach (var step in row[6].Split(';'))
            {
                var p = step.Split(':');
                var s = new StepState { type = (QuestType)System.Enum.Parse(typeof(QuestType), p[0]) };
                int n = int.Parse(p[2]);
                switch (s.type)
                {
                    case QuestType.Collect: s.itemID = p[1]; s.itemQuantity = n; break;
                    case QuestType.Kill: s.enemyID = p[1]; s.enemyAmount = n; break;
                    case QuestType.Enchant: s.enchantLevel = n; break;
                }
                quest.steps.Add(s);
            }
            // Rewards read as id:count pairs, so wood:10;herb:2 gives 10 wood and 2 herb.
            if (row.Length > 7 && row[7].Length > 0)
                foreach (var reward in row[7].Split(';'))
                    quest.items.Add(new QuestItem { item = items[reward.Split(':')[0]], amount = int.Parse(reward.Split(':')[1]) });
            database.quests.Add(quest);
            // An empty level column leaves the quest out of the level quests.
            if (row[1].Length > 0) manager.lvlQuests.Add(new LvlQuest { level = int.Parse(row[1]), questId = quest.id });
        }
        // The five milestone chests hold 10, 20, 30, 40 and 50 wood.
        for (int i = 0; i < 5; i++) manager.chests.Add(new QuestChest { items = { new QuestItem { item = items["wood"], amount = 10 * (i + 1) } } });

        // A canvas is made here only when the scene has none named Canvas.
        var canvas = GameObject.Find("Canvas") ?? WorldScene.Obj("Canvas");
        var window = WorldScene.Obj("QuestWindow", canvas);
        var ui = window.AddComponent<UIController_Quest>();
        ui.questContainer = WorldScene.Obj("List", window);
        ui.questPrefab = QuestEntryPrefab();
        ui.selected = window.AddComponent<SetSelectedOnEnable>();
        ui.description = Text(window, "Description");
        ui.progress = Text(window, "Progress");
        ui.xp = Text(window, "XP");
        ui.goldAmount = Text(window, "Gold");
        ui.silverAmount = Text(window, "Silver");
        ui.bronzeAmount = Text(window, "Bronze");
        ui.questInfo = Text(window, "Tracker");
        ui.rewards = WorldScene.Obj("Rewards", window).AddComponent<Button>();
        ui.progressBar = WorldScene.Obj("Progress bar", window).AddComponent<Image>();
        ui.feedback = window.AddComponent<MMFeedbacks>();
        ui.saver = saver;
        // Three reward slots, each with an Image and a CanvasGroup.
        for (int i = 0; i < 3; i++)
        {
            var slot = WorldScene.Obj("Reward" + i, window).AddComponent<Visualizer_ItemScriptable>();
            slot.image = slot.gameObject.AddComponent<Image>();
            slot.fade = slot.gameObject.AddComponent<CanvasGroup>();
            ui.items.Add(slot);
        }
        // Each of the five chests pairs its button with a separate Block object.
        for (int i = 0; i < 5; i++)
            ui.chests.Add(new Chest_Visualizer
            {
                chest = WorldScene.Obj("Chest" + i, window).AddComponent<Button>(),
                block = WorldScene.Obj("Block" + i, window),
            });

        // The entries are copies of this prefab.
        GameObject QuestEntryPrefab()
        {
            // Local function, so it reuses the prefabs root that Quests was given.
            var entry = WorldScene.Prefab(prefabs, "Quest");
            var v = entry.AddComponent<Visualizer_Quest>();
            v.name = Text(entry, "Name");
            v.rewards = WorldScene.Obj("Done", entry);
            v.followed = WorldScene.Obj("Followed", entry);
            MenuButtonCall.Add(entry, v, nameof(Visualizer_Quest.OnSelectInvoker));
            return entry;
        }
    }

    /// <summary>
    /// Each label is a named child of the parent with its own TextMeshProUGUI.
    /// </summary>
    static TextMeshProUGUI Text(GameObject parent, string name) => WorldScene.Obj(name, parent).AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// The file is read in full on each call, so Record rereads gathering-records.tsv for every
    /// resource; the header row is skipped, blank or whitespace-only lines are dropped, and fields
    /// are split on tabs.
    /// </summary>
    static IEnumerable<string[]> Rows(string file)
        => File.ReadAllLines(Path.Combine(Application.dataPath, "Data", file)).Skip(1)
            .Where(l => l.Trim().Length > 0).Select(l => l.Split('\t'));
}
