using System.Collections.Generic;
using System.Linq;
using Dravirel.Events;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.SpawnSystem;
using Mirror;
using UnityEngine;

/// <summary>The world's places as the scene holds them: each room's trigger and portals, the summoned portal, the
/// city portal, the dungeons, the rain's particles and the invasion's waves.</summary>
public static class WorldRooms
{
    public static void Build(GameObject prefabs)
    {
        // Each room is a trigger tagged "Room" that tells the passport where the hero is.
        var rooms = Object.FindObjectOfType<RoomManager>();
        foreach (var room in rooms.roomList.rooms)
        {
            room.prefab.tag = "Room";
            var area = room.prefab.AddComponent<BoxCollider2D>();
            area.isTrigger = true;
            area.size = new Vector2(rooms.physicalDistanceBetweenEachRoom * 0.9f, 400f);
            // The floor the room's spawn point stands on.
            var floor = WorldScene.Obj("Floor", room.prefab.transform.GetChild(0).gameObject);
            floor.transform.localPosition = new Vector3(0f, -1f, 0f);
            floor.AddComponent<BoxCollider2D>().size = new Vector2(rooms.physicalDistanceBetweenEachRoom * 0.9f, 1f);
        }
        var god = Object.FindObjectOfType<GodSpawner>();
        var city = Room(rooms, "city");
        var tutorial = Room(rooms, "tutorial");
        // The tutorial's exit leads to the city; the city's portal leads back to where a portal was summoned.
        PortalObj(tutorial, "Exit", 40f, "city");
        var cityPortal = PortalObj(city, "CityPortal", -40f, "none");
        cityPortal.needToPressE = true;
        cityPortal.gameObject.AddComponent<CityPortal>();

        Dungeons(rooms, god, prefabs);

        // The summoned portal: opened where the hero stands, it leads to the city.
        god.networkPortal.AddComponent<NetworkPortal>();
        var summoned = god.networkPortal.AddComponent<Portal>();
        summoned.whereItGoes = "city";
        summoned.needToPressE = true;
        god.networkPortal.AddComponent<BoxCollider2D>().isTrigger = true;

        var director = Object.FindObjectOfType<EventDirector>();
        var invasion = Object.FindObjectOfType<InvasionManager>();

        // Rain falls as the event director's particles.
        var rain = director.rain.particle;
        rain.ownedBy = EventType.Rain;
        rain.particles = new List<ParticleSystem> { rain.gameObject.AddComponent<ParticleSystem>() };

        // The rain and the snow showers, with their storm sound and thunder.
        var weather = WorldScene.Obj("Weather");
        Shower(weather, "RainShower", false);
        Shower(weather, "SnowShower", true);

        // The invasion: waves of mobs from both sides of the city (scene points beside the city's place), its bar.
        invasion.saver = Object.FindObjectOfType<Saver>();
        float cityX = rooms.worldContainer.position.x + rooms.physicalDistanceBetweenEachRoom * (rooms.roomList.rooms.FindIndex(r => r.id == "city") + 1);
        invasion.spawnPointLeft = WorldScene.Obj("InvasionLeft");
        invasion.spawnPointLeft.transform.position = new Vector3(cityX - 10f, 0f, 0f);
        invasion.spawnPointRight = WorldScene.Obj("InvasionRight");
        invasion.spawnPointRight.transform.position = new Vector3(cityX + 10f, 0f, 0f);
        var bar = WorldScene.Obj("Invasion", GameObject.Find("Canvas")).AddComponent<UIController_Invasion>();
        bar.backgroundBar = WorldScene.Obj("Background", bar.gameObject);
        bar.progressBar = WorldScene.Obj("Progress", bar.gameObject);
        bar.progressBar.AddComponent<UnityEngine.UI.Image>();
        bar.hp = WorldScene.Obj("HP", bar.gameObject);
        bar.hp.AddComponent<TMPro.TextMeshProUGUI>();

        // A rift in the forest, the room the corruption opens rifts in, found by the hero's corruption on touch.
        var rift = WorldScene.Obj("Rift", Room(rooms, "forest").gameObject).AddComponent<Dravirel.Corruption.Rift>();
        rift.tag = "NoyahRift";
        rift.transform.localPosition = new Vector3(8f, 0f, 0f);
        rift.particles = rift.gameObject.AddComponent<ParticleSystem>();
        rift.area = rift.gameObject.AddComponent<BoxCollider2D>();
        rift.area.isTrigger = true;
        Object.FindObjectOfType<Dravirel.Corruption.CorruptionManager>().rift.Add(new Dravirel.Corruption.NoyahRift { roomId = "forest" });
        invasion.corruptionInvasion = new InvasionData
        {
            mobs = new List<MobSpawnData> { new MobSpawnData { mob = InvasionMob(prefabs), invasionHp = 500f } },
        };
    }

    public const int GroundLayer = 8;
    public const int DungeonMobLayer = 9;

    /// <summary>The hero's parts for travel: a body the room and portal triggers meet, and the unstucker that
    /// sends the hero back to the room's entry when buried in the ground.</summary>
    public static void Hero(GameObject hero)
    {
        hero.AddComponent<Rigidbody2D>().isKinematic = true;
        LayerMask.SetLayerName(GroundLayer, "Ground");
        var unstucker = hero.AddComponent<Unstucker>();
        unstucker._groundSensor = WorldScene.Obj("GroundSensor", hero).AddComponent<SensorToolkit.RangeSensor2D>();
        unstucker._groundSensor.SensorRange = 0.1f;
        unstucker._groundSensor.DetectsOnLayers = 1 << GroundLayer;
    }

    /// <summary>The witch's dungeon: one cluster of one room, whose spawner fills it with mobs of the chosen tier;
    /// their deaths raise the gate.</summary>
    static void Dungeons(RoomManager rooms, GodSpawner god, GameObject prefabs)
    {
        var go = WorldScene.Obj("Dungeons");
        go.AddComponent<RoomClusterManager>();
        go.AddComponent<DungeonManager>();
        var cluster = WorldScene.Obj("Witch", go).AddComponent<RoomCluster>();
        cluster.id = "witch";
        cluster.entryPoint = "w1";
        cluster.roomList.Add("w1");
        cluster.timeToPlus1 = 2f;
        cluster.timeToPlus2 = 4f;
        cluster.affixes = Affixes();
        // What its picker shows: the level and tier each difficulty asks for, and the loots of normal and heroic runs.
        cluster.normalRecommendation = new DungeonRecommendation { level = 12, tier = 1 };
        cluster.heroicRecommendation = new DungeonRecommendation { level = 15, tier = 1 };
        cluster.mythicRecommendation = new DungeonRecommendation { level = 20, tier = 1 };
        var items = Object.FindObjectOfType<Dravirel.Database>().items;
        cluster.normalLoots = items.Where(i => i.ID is "wooden_sword" or "leather_armor").ToList();
        cluster.heroicLoots = items.Where(i => i.ID is "wooden_sword" or "leather_armor" or "fire_trinket" or "burning_souls").ToList();
        go.GetComponent<RoomClusterManager>().clusters.Add(cluster);

        // Mobs need the seal particle their stats attach.
        if (god.staticSealParticle == null) god.staticSealParticle = WorldScene.Prefab(prefabs, "StaticSeal", typeof(ParticleSystem));
        var room = Room(rooms, "w1");
        var dungeon = room.gameObject.AddComponent<Dungeon>();
        dungeon.clusterId = "witch";
        dungeon.progressable = true;
        var spawner = WorldScene.Obj("Spawner", room.transform.GetChild(0).gameObject).AddComponent<DungeonSpawner>();
        spawner.transform.localPosition = new Vector3(20f, 0f, 0f);
        spawner.mobType = DungeonMobType.Trash;
        spawner.prefab = DungeonMob(prefabs);
        spawner.amount = 7;
        dungeon.spawners.Add(spawner);

        // The gate at the room's end, with its progress bar drawn on the in-game canvas.
        var canvas = WorldScene.Obj("IngameCanvas");
        canvas.tag = "IngameCanvas";
        var gate = WorldScene.Obj("Gate", room.transform.GetChild(0).gameObject).AddComponent<DungeonGate>();
        gate.transform.localPosition = new Vector3(30f, 0f, 0f);
        gate.bar = WorldScene.Prefab(prefabs, "GateBar");
        gate.bar.AddComponent<DungeonGateBar>().bar = WorldScene.Obj("Fill", gate.bar).AddComponent<UnityEngine.UI.Image>();
        dungeon.gate = gate;
    }

    static GameObject DungeonMob(GameObject prefabs) => Mob(prefabs, "Witchling");

    /// <summary>A mob with no brain: its stats, health, rewards and hurt box, on the enemy layer.</summary>
    static GameObject Mob(GameObject prefabs, string name)
    {
        var mob = WorldScene.Prefab(prefabs, name, typeof(NetworkIdentity), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer));
        // Mobs pass through each other; the hero's blows find them on the enemy layer.
        Physics2D.IgnoreLayerCollision(DungeonMobLayer, DungeonMobLayer);
        mob.AddComponent<EnemyStats>();
        mob.AddComponent<Dravirel.RPG.StatsModifier>();
        mob.AddComponent<EnemyHealth>();
        mob.AddComponent<Dravirel.RPG.EnemyReward>();
        mob.AddComponent<Dravirel.City.MobHurtBox>().type = Dravirel.RPG.HurtBoxType.Enemy;
        Target(mob, name);
        return mob;
    }

    static void Shower(GameObject parent, string name, bool snow)
    {
        var go = WorldScene.Obj(name, parent);
        go.AddComponent<ParticleSystem>();
        var shower = go.AddComponent<FXShower>();
        shower.isSnow = snow;
        shower._source = go.AddComponent<AudioSource>();
        shower._source.clip = AudioClip.Create(name, 44100 * 30, 1, 44100, false);
        shower._source.loop = true;
        shower._source.playOnAwake = false;
        shower.thunderStormObject = WorldScene.Obj("Thunder", go);
        shower.thunderStormObject.SetActive(false);
    }

    /// <summary>A boss's room, after the world's other rooms, made as they are (content first, then the spawn point),
    /// with its trigger and floor.</summary>
    public static GameObject ArenaRoom(GameObject prefabs, string id, string name)
    {
        var rooms = Object.FindObjectOfType<RoomManager>();
        var prefab = WorldScene.Obj("Room " + id, prefabs);
        prefab.tag = "Room";
        var content = WorldScene.Obj("Content", prefab);
        var spawn = WorldScene.Obj("SpawnPoint", prefab).AddComponent<SpawnPoint>();
        var room = prefab.AddComponent<RoomData>();
        room.id = id;
        room.name = name;
        room.spawnPoints.Add(spawn);
        rooms.roomList.rooms.Add(new Room { id = id, name = name, prefab = prefab });
        var area = prefab.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = new Vector2(rooms.physicalDistanceBetweenEachRoom * 0.9f, 400f);
        var floor = WorldScene.Obj("Floor", content);
        floor.layer = WorldEnemies.GroundLayer;
        floor.transform.localPosition = new Vector3(0f, -1f, 0f);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(rooms.physicalDistanceBetweenEachRoom * 0.9f, 1f);
        return prefab;
    }

    /// <summary>A dungeon of one room, its entry.</summary>
    public static void BossCluster(string name, string id, string room)
    {
        var clusters = Object.FindObjectOfType<RoomClusterManager>();
        var cluster = WorldScene.Obj(name, clusters.gameObject).AddComponent<RoomCluster>();
        cluster.id = id;
        cluster.entryPoint = room;
        cluster.roomList.Add(room);
        cluster.timeToPlus1 = 2f;
        cluster.timeToPlus2 = 4f;
        cluster.affixes = Affixes();
        clusters.clusters.Add(cluster);
    }

    /// <summary>A cluster's affixes by level (Assets/Data/dungeon-affixes.tsv): each affix from its first level up to the
    /// top mythic one (key 15, level 16); normal and heroic have none.</summary>
    static List<DungeonAffixContainer> Affixes()
    {
        var affixes = WorldData.Table("dungeon-affixes.tsv").Select(row =>
        {
            var affix = (DungeonAffix)ScriptableObject.CreateInstance(typeof(DungeonAffix).Assembly.GetType(row["type"]));
            affix.name = row["id"];
            foreach (var pair in row)
                if (affix.GetType().GetField(pair.Key) is { } field && pair.Value.Length > 0)
                    field.SetValue(affix, System.Convert.ChangeType(pair.Value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            return (affix, from: int.Parse(row["from"]));
        }).ToList();
        return Enumerable.Range(0, 17).Select(level => new DungeonAffixContainer { affixes = affixes.Where(a => a.from <= level).Select(a => a.affix).ToList() }).ToList();
    }

    /// <summary>The room's dungeon and its boss spawner, which brings the boss when the room is joined.</summary>
    public static DungeonSpawner BossSpawner(GameObject room, string clusterId, GameObject boss, Vector3 at)
    {
        var dungeon = room.AddComponent<Dungeon>();
        dungeon.clusterId = clusterId;
        var spawner = WorldScene.Obj("BossSpawner", room.transform.GetChild(0).gameObject).AddComponent<DungeonSpawner>();
        spawner.transform.localPosition = at;
        spawner.mobType = DungeonMobType.Boss;
        spawner.prefab = boss;
        dungeon.spawners.Add(spawner);
        return spawner;
    }

    /// <summary>A boss's body that the hero's blows find: on the enemy layer, with its id and the enemy part (the
    /// blows' target).</summary>
    public static void Target(GameObject go, string name)
    {
        go.layer = WorldEnemies.EnemyLayer;
        if (go.GetComponent<Dravirel.MONNetwork.Core.NoyahID>() == null) go.AddComponent<Dravirel.MONNetwork.Core.NoyahID>();
        go.AddComponent<Enemy>().defaultName = name;
    }

    static RoomData Room(RoomManager rooms, string id) => rooms.roomList.rooms.First(r => r.id == id).prefab.GetComponent<RoomData>();

    static Portal PortalObj(RoomData room, string name, float x, string where)
    {
        var go = WorldScene.Obj(name, room.transform.GetChild(0).gameObject);
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var portal = go.AddComponent<Portal>();
        portal.whereItGoes = where;
        portal.from = room.id;
        room.portals.Add(portal);
        return portal;
    }

    /// <summary>The invaders: mobs whose deaths take their share from the invasion's HP.</summary>
    static GameObject InvasionMob(GameObject prefabs) => WorldInvaders.Invader(Mob(prefabs, "Invader"));
}

