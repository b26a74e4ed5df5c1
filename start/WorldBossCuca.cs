using System.Collections.Generic;
using System.Linq;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Misc;
using Dravirel.RPG.Talents;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.Rooms.Dungeons.Bosses;
using Mirror;
using SensorToolkit;
using UnityEngine;

/// <summary>Cuca, the witch: the witch dungeon's boss room ("w2", reached by a portal past the first room's gate),
/// its tagged spawn points A and B and cauldron points, and the boss spawner that brings her when the room is
/// joined, with her summons, cauldron area and drain.</summary>
public static class WorldBossCuca
{
    public static void Build(GameObject prefabs)
    {
        var rooms = Object.FindObjectOfType<RoomManager>();
        var clusters = Object.FindObjectOfType<RoomClusterManager>();
        var cluster = clusters.clusters.First(c => c.id == "witch");

        // The boss room, after the world's other rooms, as the room list lays them out.
        var prefab = WorldRooms.ArenaRoom(prefabs, "w2", "Witch's Lair");
        var content = prefab.transform.GetChild(0).gameObject;
        var spawn = prefab.GetComponent<RoomData>().spawnPoints[0];
        spawn.transform.localPosition = new Vector3(-15f, 0f, 0f);
        cluster.roomList.Add("w2");

        // Her places: A on the right (she faces left), B on the left, two cauldron spots between them.
        Point(content, "WitchSpawnA", 25f, 3f);
        Point(content, "WitchSpawnB", -25f, 3f);
        Point(content, "WitchCouldron", -10f, 0f);
        Point(content, "WitchCouldron", 10f, 0f);

        WorldRooms.BossSpawner(prefab, "witch", Cuca(prefabs), new Vector3(25f, 3f, 0f));

        // The first room's way on, past its gate.
        var w1 = rooms.roomList.rooms.First(r => r.id == "w1").prefab.GetComponent<RoomData>();
        var exit = WorldScene.Obj("BossPortal", w1.transform.GetChild(0).gameObject);
        exit.transform.localPosition = new Vector3(40f, 0f, 0f);
        exit.AddComponent<BoxCollider2D>().isTrigger = true;
        var portal = exit.AddComponent<Portal>();
        portal.whereItGoes = "w2";
        portal.from = "w1";
        w1.portals.Add(portal);
    }

    static void Point(GameObject content, string tag, float x, float y)
    {
        var point = WorldScene.Obj(tag, content);
        point.tag = tag;
        point.transform.localPosition = new Vector3(x, y, 0f);
        point.AddComponent<BoxCollider2D>().isTrigger = true;
    }

    static GameObject Cuca(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "Cuca", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Animator), typeof(BoxCollider2D));
        // She floats: her teleport hides her 200 units below the arena.
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        go.GetComponent<BoxCollider2D>().size = new Vector2(2f, 7f);
        var stats = go.AddComponent<EnemyStats>();
        stats.balanceBase = MobBalanceType.Mage;
        stats.patent = MobPatent.Legendary;
        go.AddComponent<StatsModifier>();
        go.AddComponent<EnemyHealth>().isBoss = true;
        go.AddComponent<EnemyReward>();
        WorldRooms.Target(go, "Cuca");
        go.AddComponent<PXFeedbackPlayer>();
        var cuca = go.AddComponent<CucaScript>();
        cuca.feedbackPlayer = go.GetComponent<PXFeedbackPlayer>();
        cuca.roomSensor = Sensor(go, "RoomSensor", 60f, null);
        cuca.drainSensor = Sensor(go, "DrainSensor", 45f, "Player");
        cuca.playerSensor = Sensor(go, "PlayerSensor", 60f, "Player");

        // The summons: witchlings called out of a smoke.
        var smoke = WorldScene.Prefab(prefabs, "SummonSmoke", typeof(Animator));
        cuca.summonSmoke = smoke;
        cuca.summonMob = prefabs.transform.Find("Witchling").gameObject;

        // The cauldron: an area that hurts whoever stands in it, gone when she dies.
        var aoe = WorldScene.Prefab(prefabs, "CauldronAOE", typeof(BoxCollider2D));
        var box = aoe.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(6f, 4f);
        var damager = aoe.AddComponent<HurtDamager>();
        damager.hurtsOnlyAllies = false;
        damager.isMagicDamage = true;
        var mobAoe = aoe.AddComponent<MobAOE>();
        mobAoe.delay = 0.5f;
        mobAoe.hitboxTimeActive = 3f;
        mobAoe.timeActive = 3.5f;
        mobAoe.AOEHit = Impact(prefabs, "CauldronHit");
        aoe.AddComponent<CaldrounDisabler>();
        cuca.cauldronAOE = aoe;

        cuca.drainParticle = Impact(prefabs, "DrainFX");
        return go;
    }

    static RangeSensor2D Sensor(GameObject go, string name, float range, string tag)
    {
        var sensor = WorldScene.Obj(name, go).AddComponent<RangeSensor2D>();
        sensor.SensorRange = range;
        if (tag != null)
        {
            sensor.EnableTagFilter = true;
            sensor.AllowedTags = new[] { tag };
        }
        return sensor;
    }

    static GameObject Impact(GameObject prefabs, string name)
    {
        var fx = WorldScene.Prefab(prefabs, name);
        var impact = fx.AddComponent<ImpactFX>();
        WorldScene.Set(impact, "_particle", fx.AddComponent<ParticleSystem>());
        WorldScene.Set(impact, "_sound", fx.AddComponent<AudioSource>());
        return fx;
    }
}
