using Dravirel.Helpers;
using Dravirel.Misc;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.Rooms.Dungeons.Bosses;
using Mirror;
using SensorToolkit;
using UnityEngine;

/// <summary>The ice dungeon ("ice", whose key the cluster manager keeps): one room whose boss spawner brings the ice
/// boss, which takes its place at the point tagged IceBossSpawnPoint and turns through its three attacks (a bouncing
/// dash between its wall sensors, a row of ice spikes from the floor, a spiral of ice bolts); its death ends the
/// dungeon.</summary>
public static class WorldBossIce
{
    const int EnemyLayer = 9;

    public static void Build(GameObject prefabs)
    {
        // The room, made as the room list's others are (content first, then its spawn point), with its trigger and floor.
        var prefab = WorldRooms.ArenaRoom(prefabs, "di1", "Frozen Halls");
        var content = prefab.transform.GetChild(0).gameObject;
        // The arena's walls and ceiling, which the dash bounces between.
        Wall(content, "WallLeft", new Vector3(-20f, 8f, 0f), new Vector2(1f, 20f));
        Wall(content, "WallRight", new Vector3(30f, 8f, 0f), new Vector2(1f, 20f));
        Wall(content, "Ceiling", new Vector3(5f, 18f, 0f), new Vector2(52f, 1f));
        var point = WorldScene.Obj("IceBossSpawnPoint", content);
        point.tag = "IceBossSpawnPoint";
        point.transform.localPosition = new Vector3(8f, 4f, 0f);

        WorldRooms.BossCluster("Ice", "ice", "di1");

        WorldRooms.BossSpawner(prefab, "ice", Boss(prefabs), new Vector3(8f, 4f, 0f));
    }

    static void Wall(GameObject content, string name, Vector3 at, Vector2 size)
    {
        var wall = WorldScene.Obj(name, content);
        wall.layer = WorldEnemies.GroundLayer;
        wall.transform.localPosition = at;
        wall.AddComponent<BoxCollider2D>().size = size;
    }

    static GameObject Boss(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "IceBoss", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Animator));
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        go.AddComponent<BoxCollider2D>().size = new Vector2(3f, 8f);
        var stats = go.AddComponent<EnemyStats>();
        stats.balanceBase = MobBalanceType.BossFighter;
        stats.patent = MobPatent.Legendary;
        go.AddComponent<StatsModifier>();
        go.AddComponent<EnemyHealth>().isBoss = true;
        go.AddComponent<EnemyReward>();
        go.AddComponent<PXFeedbackPlayer>();
        WorldRooms.Target(go, "Ice Boss");

        var boss = go.AddComponent<IceBossScript>();
        boss.player = Range(go, "PlayerSensor", 60f, ~(1 << EnemyLayer), "Player");
        // The dash's sensors: a short ray each way against the arena's walls, and a touch of the hero that ends it.
        boss.Up = Ray(go, "Up", Vector2.up);
        boss.Down = Ray(go, "Down", Vector2.down);
        boss.Left = Ray(go, "Left", Vector2.left);
        boss.Right = Ray(go, "Right", Vector2.right);
        boss.Check = Range(go, "Check", 1.5f, ~(1 << EnemyLayer), "Player");
        boss.bulletSpawnPoint = WorldScene.Obj("BulletSpawnPoint", go).transform;
        boss.bullet = Bullet(prefabs);

        // The spikes rise from the floor below the boss's place, in pairs.
        for (int i = 0; i < 6; i++)
        {
            var spike = WorldScene.Obj("Spike" + i, go);
            spike.transform.localPosition = new Vector3(-14f + 4f * i, -4f, 0f);
            var box = spike.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(2f, 3f);
            var damager = spike.AddComponent<HurtDamager>();
            damager._stats = stats;
            damager.hurtsOnlyAllies = false;
            spike.SetActive(false);
            boss.spikes.Add(spike);
        }
        return go;
    }

    /// <summary>An ice bolt: a pooled flying hurt box that ends on its first hit.</summary>
    static GameObject Bullet(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "IceBolt");
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.5f, 0.5f);
        go.AddComponent<HurtDamager>().hurtsOnlyAllies = false;
        go.AddComponent<ProjectileController>().HITFx = WorldScene.Prefab(prefabs, "IceBoltHit", typeof(ParticleSystem), typeof(AudioSource));
        return go;
    }

    static RaySensor2D Ray(GameObject go, string name, Vector2 direction)
    {
        var ray = WorldScene.Obj(name, go).AddComponent<RaySensor2D>();
        ray.Direction = direction;
        ray.Length = 1.5f;
        ray.DetectsOnLayers = 1 << WorldEnemies.GroundLayer;
        return ray;
    }

    static RangeSensor2D Range(GameObject go, string name, float range, int layers, string tag)
    {
        var sensor = WorldScene.Obj(name, go).AddComponent<RangeSensor2D>();
        sensor.SensorRange = range;
        sensor.DetectsOnLayers = layers;
        sensor.EnableTagFilter = true;
        sensor.AllowedTags = new[] { tag };
        return sensor;
    }
}
