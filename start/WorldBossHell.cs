/*
 * Builds the hell boss fight at runtime. It registers the boss cluster, makes the arena room, puts
 * named marker objects under the room's content, gives the room a boss spawner with the boss
 * prefab, and adds the two arms and the worm to the scene's GodSpawner. Enemy gives the body, the
 * arms and the worm one shared set of components. Projectile and Area build the damaging prefabs,
 * each with a hit effect prefab named after it plus 'Hit'.
 */
using System.Linq;
using Dravirel.Helpers;
using Dravirel.Misc;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.Rooms.Dungeons.Bosses;
using Mirror;
using SensorToolkit;
using UnityEngine;

/// <summary>The hell boss (Zamak): a dungeon cluster "hell" of one room, "hd1", whose boss spawner brings him when
/// the room is joined; the room holds his spawn position and the block areas his skills find by name; the god
/// spawner makes his two arms and his worms.</summary>
public static class WorldBossHell
{
    public static void Build(GameObject prefabs)
    {
        // Looked up before anything is built; the spawner items are added to it at the end.
        var god = Object.FindObjectOfType<GodSpawner>();

        WorldRooms.BossCluster("Hell", "hell", "hd1");

        // The arena, after the world's other rooms, as the room list lays them out.
        var prefab = WorldRooms.ArenaRoom(prefabs, "hd1", "Zamak's Pit");
        // Markers go under the room prefab's first child, its content.
        var content = prefab.transform.GetChild(0).gameObject;

        // The places his code finds by name.
        Place(content, "HB Spawn Position", 0f, 2f);
        Place(content, "BlockArea Up", 0f, 12f);
        Place(content, "BlockArea Down", 0f, 0f);
        Place(content, "BlockArea Vertical", 0f, 2f);

        WorldRooms.BossSpawner(prefab, "hell", Boss(prefabs), new Vector3(0f, 2f, 0f));

        god.spawnerItems.Add(new GodSpawnerItem { name = "hbarm_right", prefab = Arm(prefabs, "HellBossArmRight") });
        god.spawnerItems.Add(new GodSpawnerItem { name = "hbarm_left", prefab = Arm(prefabs, "HellBossArmLeft") });
        god.spawnerItems.Add(new GodSpawnerItem { name = "hbworm", prefab = Worm(prefabs) });
    }

    /// <summary>
    /// Positions are local to the content object, with z kept at 0.
    /// </summary>
    static void Place(GameObject content, string name, float x, float y)
        => WorldScene.Obj(name, content).transform.localPosition = new Vector3(x, y, 0f);

    /// <summary>The body: an enemy whose collider opens only once both arms are dead.</summary>
    static GameObject Boss(GameObject prefabs)
    {
        // The body's collider is 6 by 6; the arms get 3 by 3 and a worm 1 by 1.
        var go = Enemy(prefabs, "HellBoss", new Vector2(6f, 6f));
        go.GetComponent<EnemyHealth>().isBoss = true;
        go.GetComponent<EnemyStats>().patent = MobPatent.Legendary;
        var boss = go.AddComponent<HellBossScript>();
        boss.introDuration = 1f;
        boss.deathDuration = 2f;
        boss.secondsToCalamity = 10f;
        boss.sensor = Sensor(go, "PlayerSensor", 60f);
        boss.meteorPrefab = Projectile(prefabs, "Meteor");
        // The two blocking bands are 60 wide and 4 tall, the Dustwave is 4 wide and 20 tall, and
        // Calamity is 60 by 20.
        boss.upPrefab = Area(prefabs, "BlockUp", new Vector2(60f, 4f));
        boss.downPrefab = Area(prefabs, "BlockDown", new Vector2(60f, 4f));
        boss.verticalPrefab = Area(prefabs, "Dustwave", new Vector2(4f, 20f));
        boss.verticalDistance = 30f;
        boss.AOE = Area(prefabs, "Calamity", new Vector2(60f, 20f));
        return go;
    }

    /// <summary>An arm: it shoots at the heroes its sensor sees and passes every hit on to the body.</summary>
    static GameObject Arm(GameObject prefabs, string name)
    {
        var go = Enemy(prefabs, name, new Vector2(3f, 3f));
        var arm = go.AddComponent<HellBossArm>();
        arm.attackSensor = Sensor(go, "AttackSensor", 40f);
        // The bullet prefab takes the arm's name, so the right arm fires HellBossArmRightBullet.
        arm.bullet = Projectile(prefabs, name + "Bullet");
        arm.bulletDuration = 3f;
        arm.bulletAngle = 96;
        arm.bulletOffset = new Vector2(1f, 0f);
        arm.bulletSpeed = 600f;
        return go;
    }

    static GameObject Worm(GameObject prefabs) => Enemy(prefabs, "HellWorm", new Vector2(1f, 1f));

    static GameObject Enemy(GameObject prefabs, string name, Vector2 size)
    {
        var go = WorldScene.Prefab(prefabs, name, typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Animator));
        go.AddComponent<BoxCollider2D>().size = size;
        // Kinematic, so gravity and collisions don't move the body.
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.AddComponent<EnemyStats>().balanceBase = MobBalanceType.BossFighter;
        go.AddComponent<StatsModifier>();
        go.AddComponent<EnemyHealth>();
        WorldRooms.Target(go, name);
        go.AddComponent<EnemyReward>();
        go.AddComponent<PXFeedbackPlayer>();
        return go;
    }

    static RangeSensor2D Sensor(GameObject go, string name, float range)
    {
        var sensor = WorldScene.Obj(name, go).AddComponent<RangeSensor2D>();
        // Only objects tagged Player within the given range are sensed.
        sensor.SensorRange = range;
        sensor.EnableTagFilter = true;
        sensor.AllowedTags = new[] { "Player" };
        return sensor;
    }

    static GameObject Projectile(GameObject prefabs, string name)
    {
        var go = WorldScene.Prefab(prefabs, name, typeof(Rigidbody2D));
        // Zero gravity, so the shot doesn't fall; its collider is a trigger and its damager has
        // hurtsOnlyAllies off.
        go.GetComponent<Rigidbody2D>().gravityScale = 0f;
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        go.AddComponent<HurtDamager>().hurtsOnlyAllies = false;
        var projectile = go.AddComponent<ProjectileController>();
        // The hit effect prefab is named after the projectile, for example MeteorHit.
        projectile.HITFx = WorldScene.Prefab(prefabs, name + "Hit", typeof(ParticleSystem));
        return go;
    }

    static GameObject Area(GameObject prefabs, string name, Vector2 size)
    {
        var go = WorldScene.Prefab(prefabs, name);
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
        go.AddComponent<HurtDamager>().hurtsOnlyAllies = false;
        var aoe = go.AddComponent<MobAOE>();
        // MobAOE timings: a delay of 0.5, the hitbox active for 4, and the whole area active for
        // 5.
        aoe.delay = 0.5f;
        aoe.hitboxTimeActive = 4f;
        aoe.timeActive = 5f;
        aoe.AOEHit = WorldScene.Prefab(prefabs, name + "Hit", typeof(ParticleSystem), typeof(AudioSource));
        var impact = aoe.AOEHit.AddComponent<Dravirel.RPG.Misc.ImpactFX>();
        // ImpactFX gets the hit prefab's own ParticleSystem and AudioSource, set into its fields
        // by name.
        WorldScene.Set(impact, "_particle", aoe.AOEHit.GetComponent<ParticleSystem>());
        WorldScene.Set(impact, "_sound", aoe.AOEHit.GetComponent<AudioSource>());
        return go;
    }
}
