using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dravirel.Buildings;
using Dravirel.City;
using Dravirel.City.UI;
using Dravirel.Economy;
using Dravirel.Helpers;
using Dravirel.Inventory;
using Dravirel.Misc;
using Dravirel.MONNetwork;
using Dravirel.RPG;
using Dravirel.Rooms;
using Dravirel.Sensors;
using Dravirel.UI.Controllers;
using Dravirel.UI.Navigation;
using Mirror;
using MoreMountains.Feedbacks;
using SensorToolkit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Item = Dravirel.Item.Scriptable.Item;

/// <summary>The city of the world scene: its lots (Assets/Data/city-lots.tsv) with the buildings and towers of
/// city-buildings.tsv, the lot manager and the building window; the building sites that the network manager fills
/// at the start (city-sites.tsv; the first holds the crystal) with the buildings of city-tokens.tsv and their
/// blueprints; the construct window; and the hero's lot detector and interaction detector.</summary>
public static class WorldCity
{
    public const string SiteTag = "Building";
    static readonly Sprite Blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Build(WorldData data, GameObject prefabs, RoomManager rooms, MONNetworkManager manager, BuildingDispatcher dispatcher, Dravirel.Database database)
    {
        LayerMask.SetLayerName(WorldEnemies.EnemyLayer, "Enemy");
        int index = rooms.roomList.rooms.FindIndex(r => r.id == "city");
        float cityX = rooms.worldContainer.position.x + rooms.physicalDistanceBetweenEachRoom * (index + 1);
        var items = data.items.items;
        Item Find(string id) => items.First(i => i.ID == id);
        var canvas = GameObject.Find("Canvas") ?? WorldScene.Obj("Canvas");

        // The city's store of where the hero stands, and the lots and the manager that finds them by id.
        WorldScene.Obj("CityStore").AddComponent<CityStore>();
        var lotManager = Object.FindObjectOfType<LotSpawnerManager>() ?? WorldScene.Obj("LotSpawnerManager").AddComponent<LotSpawnerManager>();
        manager.lotSpawnerManager = lotManager;
        var kinds = WorldData.Table("city-buildings.tsv").ToDictionary(r => r["type"]);
        var bolt = Bolt(prefabs);
        foreach (var row in WorldData.Table("city-lots.tsv"))
            lotManager.instances.Add(Lot(row["id"], new Vector3(cityX + F(row["x"]), 0f, 0f), kinds, bolt));
        WorldLotHurt.Build(lotManager.instances, bolt);

        // The building window: one button per building, with the items it asks for (P opens it on a lot).
        var ui = WorldScene.Obj("CityUI", canvas).AddComponent<CityActionsUI>();
        ui.buildingUI = WorldScene.Obj("Build", ui.gameObject);
        ui.buildingUI.SetActive(false);
        foreach (var row in kinds.Values.Where(r => r["cost"].Length > 0))
        {
            var button = WorldScene.Obj(row["type"], ui.buildingUI);
            button.AddComponent<Button>();
            var slot = button.AddComponent<CitySlot>();
            slot.type = (BuildingType)System.Enum.Parse(typeof(BuildingType), row["type"]);
            foreach (var cost in row["cost"].Split(','))
                slot.items.Add(new BuildingItemStack { item = Find(cost.Split(':')[0]), amount = int.Parse(cost.Split(':')[1]) });
        }

        // The window's repair and upgrade buttons call the hero's lot detector for the lot it stands on.
        WorldScene.Obj("Repair", ui.buildingUI).AddComponent<Button>().onClick.AddListener(() => LotDetector.Instance.Repair(LotDetector.Instance.lot.id));
        foreach (var tier in new[] { BuildingType.HeavyTower, BuildingType.MagicTower })
            WorldScene.Obj("Upgrade" + tier, ui.buildingUI).AddComponent<Button>().onClick.AddListener(() => LotDetector.Instance.Upgrade(tier, LotDetector.Instance.lot.id));

        // The building sites, their buildings, and the blueprints that build them.
        var tokens = WorldData.Table("city-tokens.tsv");
        foreach (var row in tokens.Where(r => r["blueprint"].Length > 0))
        {
            var blueprint = ScriptableObject.CreateInstance<Item>();
            blueprint.name = blueprint.ID = row["blueprint"];
            blueprint.defaultTitle = row["token"] + " blueprint";
            blueprint.type = Dravirel.Item.ItemType.Blueprints;
            blueprint.stackable = true;
            blueprint.isBlueprint = true;
            blueprint.buildID = row["token"];
            blueprint.sprite = Blank;
            items.Add(blueprint);
            database.items.Add(blueprint);
        }
        dispatcher.prefab = Site(prefabs, tokens, Find, bolt);
        dispatcher.buildingSpawnPoint = new List<Transform>();
        foreach (var row in WorldData.Table("city-sites.tsv"))
        {
            var point = WorldScene.Obj("Site" + dispatcher.buildingSpawnPoint.Count);
            point.transform.position = new Vector3(cityX + F(row["x"]), 0f, 0f);
            dispatcher.buildingSpawnPoint.Add(point.transform);
        }
        // The crystal's death ends the game (the manager's class is internal to the game).
        WorldScene.Prefab(null, "CrystalDeathManager", typeof(NetworkIdentity), typeof(Unit).Assembly.GetType("Dravirel.Utils.CrystalDeathManager"));

        // The construct window (its controller stays awake beside it): the inventory's blueprints, the collect
        // and destruct marks, the hold bar.
        var construct = WorldScene.Obj("Construct", canvas);
        var window = construct.AddComponent<UIController_Construct>();
        var panel = WorldScene.Obj("Window", construct);
        var list = WorldScene.Obj("Items", panel);
        for (int i = 0; i < PlayerInventory.inventorySize; i++) window.itemStacks.Add(WorldItems.Stack("Item" + i, list));
        window.collect = WorldScene.Obj("Collect", panel);
        window.item = WorldScene.Obj("Item", window.collect).AddComponent<Image>();
        window.amount = WorldScene.Obj("Amount", window.collect).AddComponent<TextMeshProUGUI>();
        window.destruct = WorldScene.Obj("Destruct", panel);
        window.fill = WorldScene.Obj("Fill", construct).AddComponent<Image>();
        var menus = Object.FindObjectOfType<GameMenusController>();
        menus.interactionMenus.Add(new InteractionMenu { id = "construct", tag = "Construct", UIPrefab = panel });
        panel.SetActive(false);

        Farm(Find);
        BuildNetworkWorld(manager, prefabs);
    }

    /// <summary>The world whose id the network manager sets on the server's start (the persistent name of the world the
    /// menu started). The factions, whose attacks set events on the chunk world's hero, stand in the chunk world
    /// (ChunkFactions.cs).</summary>
    public static void BuildNetworkWorld(MONNetworkManager manager, GameObject prefabs)
    {
        // It makes the chunk world's seed when it wakes, so here it is held as an asset that never wakes.
        manager.networkWorld = WorldScene.Prefab(prefabs, "NetworkWorld", typeof(NetworkIdentity)).AddComponent<Dravirel.DefinitiveNetwork.NetworkWorld>();
    }

    /// <summary>The hero's parts: the lot detector (what lot the hero stands on) and the interaction detector (the
    /// building site within reach).</summary>
    public static void BuildHero(GameObject hero)
    {
        var animator = hero.GetComponent<Animator>() ?? hero.AddComponent<Animator>();
        var lots = hero.AddComponent<LotDetector>();
        lots.animator = animator;
        lots.farmPlantSensor = WorldScene.Obj("FarmPlantSensor", hero).AddComponent<RangeSensor2D>();
        lots.farmPlantSensor.SensorRange = 1f;
        lots.farmPlantSensor.EnableTagFilter = true;
        lots.farmPlantSensor.AllowedTags = new[] { "FarmCamp" };

        var interaction = hero.GetComponent<InteractionDetector>() ?? hero.AddComponent<InteractionDetector>();
        var sensor = interaction.sensor as RangeSensor2D;
        if (sensor == null)
        {
            sensor = WorldScene.Obj("InteractionSensor", hero).AddComponent<RangeSensor2D>();
            sensor.SensorRange = 1.5f;
            sensor.EnableTagFilter = true;
            sensor.AllowedTags = new string[0];
            interaction.sensor = sensor;
        }
        sensor.AllowedTags = sensor.AllowedTags.Concat(new[] { SiteTag, WorldGathering.FarmTag }).ToArray();

        // The corruption its items bring: the sources of the world's corruption.
        if (hero.GetComponent<Dravirel.Corruption.Corruption>() == null) hero.AddComponent<Dravirel.Corruption.Corruption>();
    }

    /// <summary>A lot: a trigger tagged Lot with its health, the look of each building (shown by type), the shapes
    /// its collider takes, the three towers and the sensor that finds their targets.</summary>
    static Lot Lot(string id, Vector3 position, Dictionary<string, Dictionary<string, string>> kinds, GameObject bolt)
    {
        var go = WorldScene.Obj("Lot " + id);
        go.tag = "Lot";
        go.transform.position = position;
        go.AddComponent<NetworkIdentity>();
        var area = go.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = new Vector2(4f, 3f);
        go.AddComponent<SpriteRenderer>().sprite = Blank;
        go.AddComponent<BuildingHealth>();
        var lot = go.AddComponent<Lot>();
        lot.id = id;
        // The lot's point and its spawner's notice.
        go.AddComponent<LotPoint>().id = id;
        var spawner = go.AddComponent<LotSpawner>();
        (spawner.id, spawner.lot) = (id, go);
        lot.buildingFeedback = go.AddComponent<MMFeedbacks>();
        lot.desctructionFeedback = lot.buildingFeedback;
        // The shapes live on an inactive holder: only their sizes are read.
        var shapes = WorldScene.Obj("Shapes", go);
        shapes.SetActive(false);
        lot.backupColliderObject = shapes;
        BoxCollider2D Shape(string type)
        {
            var box = WorldScene.Obj(type, shapes).AddComponent<BoxCollider2D>();
            box.size = new Vector2(F(kinds[type]["width"]), F(kinds[type]["height"]));
            box.offset = new Vector2(0f, box.size.y / 2f);
            return box;
        }
        WorldScene.Set(lot, "_furnaceCollider", Shape("Furnace"));
        WorldScene.Set(lot, "_millCollider", Shape("Mill"));
        WorldScene.Set(lot, "_farmCollider", Shape("Farm"));
        lot.furnaceMaxHp = F(kinds["Furnace"]["maxHp"]);
        lot.millMaxHp = F(kinds["Mill"]["maxHp"]);
        lot.innMaxHp = F(kinds["Inn"]["maxHp"]);
        lot.farmMaxHp = F(kinds["Farm"]["maxHp"]);
        lot.furnace = WorldScene.Obj("Furnace", go);
        lot.mill = WorldScene.Obj("Mill", go);
        lot.inn = WorldScene.Obj("Inn", go);
        lot.farm = WorldScene.Obj("Farm", go);
        // The farm's three camps, each with the plants it shows as they grow.
        for (int i = 0; i < 3; i++) lot.farmCamps.Add(new PlantStatus { camp = Camp(lot.farm, i) });
        Tower Tower(string type)
        {
            var row = kinds[type];
            var instance = WorldScene.Obj(type, go);
            var shootPoint = WorldScene.Obj("ShootPoint", instance);
            shootPoint.transform.localPosition = new Vector3(0f, F(row["height"]), 0f);
            return new Tower
            {
                instance = instance, shootPoint = shootPoint.transform, collider = Shape(type), maxHp = F(row["maxHp"]),
                projectile = bolt, range = F(row["range"]), shootCooldown = F(row["cooldown"]),
            };
        }
        lot.minorTower = Tower("MinorTower");
        lot.heavyTower = Tower("HeavyTower");
        lot.magicTower = Tower("MagicTower");
        lot.vision = WorldScene.Obj("Vision", go).AddComponent<RangeSensor2D>();
        lot.vision.SensorRange = lot.minorTower.range;
        lot.vision.DetectsOnLayers = 1 << WorldEnemies.EnemyLayer;
        return lot;
    }

    /// <summary>A farm camp: a trigger the hero's farm sensor finds, with a wheat, a coffee and a corn plant.</summary>
    static FarmCamp Camp(GameObject farm, int i)
    {
        var go = WorldScene.Obj("Camp" + i, farm);
        go.tag = "FarmCamp";
        go.transform.localPosition = new Vector3(i - 1f, 0f, 0f);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var camp = go.AddComponent<FarmCamp>();
        camp.OnCollectFeedback = go.AddComponent<MMFeedbacks>();
        FarmPlant Plant(string name)
        {
            var plant = WorldScene.Obj(name, go).AddComponent<FarmPlant>();
            (plant.small, plant.medium, plant.big) = (WorldScene.Obj("Small", plant.gameObject), WorldScene.Obj("Medium", plant.gameObject), WorldScene.Obj("Big", plant.gameObject));
            return plant;
        }
        (camp.Wheat, camp.Coffee, camp.Corn) = (Plant("Wheat"), Plant("Coffee"), Plant("Corn"));
        return camp;
    }

    /// <summary>The lots' farming: the seeds a farm takes and the fertilizers (Assets/Data/farm-seeds.tsv: id, item,
    /// plant, crop, amount, seconds; farm-fertilizers.tsv).</summary>
    static void Farm(System.Func<string, Item> find)
    {
        var farm = WorldScene.Obj("Farm").AddComponent<Farm>();
        foreach (var row in WorldData.Table("farm-seeds.tsv"))
            farm.seeds.Add(new Seed
            {
                id = row["id"], item = find(row["item"]), spriteType = (PlantSprite)System.Enum.Parse(typeof(PlantSprite), row["plant"]), time = F(row["seconds"]),
                loot = new List<LootSet> { new LootSet { item = find(row["crop"]), minAmount = int.Parse(row["amount"]), maxAmount = int.Parse(row["amount"]), chance = 100f } },
            });
        foreach (var row in WorldData.Table("farm-fertilizers.tsv"))
            farm.fertilizers.Add(new Fertilizer { id = row["id"], item = find(row["item"]), multiplier = F(row["multiplier"]), duration = F(row["duration"]) });
    }

    /// <summary>The crystal as a unit, tagged for the manager that ends the game when it dies.</summary>
    static void CrystalUnit(GameObject crystal, float hp)
    {
        crystal.tag = "Crystal";
        var unit = crystal.AddComponent<Unit>();
        (unit.hp, unit.isCrystal, unit.isNpc, unit.shouldHaveDespawner) = (hp, true, true, false);
        unit.OnCurrentHPChange = new AttributeChangeEvent();
        unit.OnCurrentManaChange = new AttributeChangeEvent();
        unit.Respawned = new UnityEngine.Events.UnityEvent();
        unit.OnDeadServerOnly = new UnityEngine.Events.UnityEvent();
    }

    /// <summary>The towers' bolt: a weightless body flying at the target, hurting what it meets.</summary>
    static GameObject Bolt(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "TowerBolt");
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var damager = go.AddComponent<BuildingHurtDamager>();
        damager.damage = 50f;
        // The stats its damager reads: a building's (a site's container hands over its own as it shoots).
        damager._stats = go.AddComponent<Dravirel.RPG.Enemies.EnemyStats>();
        damager._stats.isBuilding = true;
        var projectile = go.AddComponent<ProjectileController>();
        projectile.timeAlive = 3f;
        projectile.HITFx = WorldScene.Prefab(prefabs, "TowerBoltHit", typeof(ParticleSystem));
        return go;
    }

    /// <summary>A building site as the network manager spawns it: health, feedbacks, a trigger, the sensor its tower
    /// aims with, the crystal's look, and one child per building of city-tokens.tsv.</summary>
    static GameObject Site(GameObject prefabs, List<Dictionary<string, string>> tokens, System.Func<string, Item> find, GameObject bolt)
    {
        var go = WorldScene.Prefab(prefabs, "BuildingSite", typeof(NetworkIdentity));
        go.tag = SiteTag;
        var area = go.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = new Vector2(3f, 3f);
        go.AddComponent<BuildingHealth>();
        var feedbacks = go.AddComponent<PXFeedbackPlayer>();
        foreach (var name in new[] { "building", "destruction", "crystal-death" })
            feedbacks.feedbacks.Add(new PXFeedback { name = name, feedbacks = go.AddComponent<MMFeedbacks>() });
        var vision = go.AddComponent<RangeSensor2D>();
        vision.DetectsOnLayers = 1 << WorldEnemies.EnemyLayer;
        var container = go.AddComponent<BuildingContainer>();
        // The stats its towers' bolts are shot with (a building's: no level of its own).
        go.AddComponent<Dravirel.RPG.Enemies.EnemyStats>().isBuilding = true;
        go.AddComponent<BuildingInspector>();
        // The floating health bar over the building (over the crystal's top for the crystal).
        var bar = go.AddComponent<BuildingFloatHealthbar>();
        bar.pivot = WorldScene.Obj("BarPivot", go).transform;
        bar.pivot.localPosition = new Vector3(0f, 3f, 0f);
        bar.crystalPivot = WorldScene.Obj("CrystalBarPivot", go).transform;
        bar.crystalPivot.localPosition = new Vector3(0f, 5f, 0f);
        container._animator = go.AddComponent<Animator>();
        container.crystalDeath = go.AddComponent<MMFeedbacks>();
        // The crystal's chest after a won invasion, one per corruption level.
        container.MockChest = Enumerable.Range(1, 5).Select(i => WorldScene.Prefab(prefabs, "CrystalChest" + i)).ToArray();
        foreach (var row in tokens)
        {
            var child = WorldScene.Obj(row["token"], go);
            Building building;
            if (row["token"] == "crystal")
            {
                building = child.AddComponent<Crystal>();
                CrystalUnit(child, F(row["maxHp"]));
                // The crystal's fall takes the site's health with it, which ends the invasion.
                UnityEditor.Events.UnityEventTools.AddFloatPersistentListener(child.GetComponent<Unit>().OnDeadServerOnly, go.GetComponent<BuildingHealth>().AddHP, -F(row["maxHp"]));
                WorldInvaders.Crystal(child, prefabs);
            }
            else if (row["item"].Length > 0)
            {
                var extractor = child.AddComponent<Extractor>();
                extractor.Item = find(row["item"]);
                extractor.cooldown = F(row["cooldown"]);
                extractor.amount = 1;
                building = extractor;
            }
            else building = child.AddComponent<Building>();
            building.token = row["token"];
            building.maxHp = F(row["maxHp"]);
            var box = child.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(3f, 3f);
            if (row["tower"] == "true")
            {
                building.isTower = true;
                building.radius = F(row["radius"]);
                building.shootRate = F(row["cooldown"]);
                building.bullet = bolt;
                building.shootPoint = child.transform;
            }
            if (row["blueprint"].Length > 0)
                building.destructionLoot = new List<LootSet> { new LootSet { item = find(row["blueprint"]), minAmount = 1, maxAmount = 1, chance = 100f } };
            child.SetActive(false);
        }
        return go;
    }
}
