using System.Collections.Generic;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Mirror;
using SensorToolkit;
using UnityEngine;

/// <summary>The Kraken's dungeon ("ocean", whose key the cluster manager keeps): one room whose boss spawner brings
/// the Kraken to the point tagged KrakenSpawn; the Kraken raises four tentacles that pass their hits on to it, casts
/// chaos bubbles that home on the hero and ink areas, and its death ends the dungeon.</summary>
public static class WorldBossKraken
{
    const int EnemyLayer = 9;

    public static void Build(GameObject prefabs)
    {
        // The room, made as the room list's others are (content first, then its spawn point), with its trigger and floor.
        var prefab = WorldRooms.ArenaRoom(prefabs, "od1", "Ocean Depths");
        var content = prefab.transform.GetChild(0).gameObject;
        var point = WorldScene.Obj("KrakenSpawn", content);
        point.tag = "KrakenSpawn";
        point.transform.localPosition = new Vector3(10f, 0f, 0f);

        WorldRooms.BossCluster("Ocean", "ocean", "od1");

        WorldRooms.BossSpawner(prefab, "ocean", Kraken(prefabs), new Vector3(10f, 0f, 0f));
    }

    static GameObject Kraken(GameObject prefabs)
    {
        var go = Body(prefabs, "Kraken", 0);
        go.GetComponent<EnemyHealth>().isBoss = true;
        var kraken = go.AddComponent<Kraken>();
        kraken.player = Sensor(go, "PlayerSensor", 60f);
        kraken.inkPoint = WorldScene.Obj("InkPoint", go).transform;
        kraken.tentacle = Tentacle(prefabs);
        kraken.AOEPrefab = Ink(prefabs);
        kraken.bubbles = new List<BubbleRecord> { new BubbleRecord { chance = 100f, prefab = Bubble(prefabs) } };
        WorldBossKrakenStun.Build(kraken, prefabs);
        return go;
    }

    /// <summary>A tentacle: a level 80 legendary body that never dies (it refills) and hands its hits to the Kraken.</summary>
    static GameObject Tentacle(GameObject prefabs)
    {
        var go = Body(prefabs, "KrakenTentacle", 80);
        WorldRooms.Target(go, "Kraken Tentacle");
        go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 6f);
        go.AddComponent<KrakenTentacle>();
        return go;
    }

    /// <summary>The enemy's parts every Kraken body shares: stats, health, reward, feedbacks, sprite and animator.</summary>
    static GameObject Body(GameObject prefabs, string name, int level)
    {
        var go = WorldScene.Prefab(prefabs, name, typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Animator));
        go.layer = EnemyLayer;
        var stats = go.AddComponent<EnemyStats>();
        if (level > 0) stats.currentLevel = level;
        stats.balanceBase = MobBalanceType.BossFighter;
        stats.patent = MobPatent.Legendary;
        go.AddComponent<StatsModifier>();
        go.AddComponent<EnemyHealth>();
        go.AddComponent<EnemyReward>();
        go.AddComponent<PXFeedbackPlayer>();
        return go;
    }

    /// <summary>A chaos bubble: it sees the heroes far off and bursts on touching one.</summary>
    static GameObject Bubble(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "ChaosBubble", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Animator));
        var bubble = go.AddComponent<KrakenChaosBubble>();
        WorldScene.Set(bubble, "_rangeSensor2D", Sensor(go, "Range", 60f));
        WorldScene.Set(bubble, "_contactSensor", Sensor(go, "Contact", 1.5f));
        return go;
    }

    /// <summary>The ink area: a pooled hurt zone that strikes the heroes in it each tick, with its hit effect.</summary>
    static GameObject Ink(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "KrakenInk");
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(12f, 3f);
        go.AddComponent<HurtDamager>().hurtsOnlyAllies = false;
        var aoe = go.AddComponent<MobAOE>();
        aoe.delay = 0.5f;
        aoe.particleDelay = 0.2f;
        aoe.hitboxTimeActive = 4f;
        aoe.timeActive = 5f;
        aoe.AOEHit = WorldScene.Prefab(prefabs, "KrakenInkHit", typeof(ParticleSystem), typeof(Dravirel.RPG.Misc.ImpactFX));
        return go;
    }

    static RangeSensor2D Sensor(GameObject go, string name, float range)
    {
        var sensor = WorldScene.Obj(name, go).AddComponent<RangeSensor2D>();
        sensor.SensorRange = range;
        sensor.DetectsOnLayers = ~(1 << EnemyLayer);
        sensor.EnableTagFilter = true;
        sensor.AllowedTags = new[] { "Player" };
        return sensor;
    }
}
