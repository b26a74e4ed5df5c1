/*
 * Builds the Veromus fight at runtime. It makes an arena room whose first child holds tagged
 * points, a one-room boss cluster, and a boss spawner carrying a Veromus prefab wired with
 * sensors, skill prefabs, timings and animation names. It also adds a gate object to the city
 * room. Point gives each marker the same string as name and tag, and several markers share a tag
 * where a skill uses a set of points. Sensor here also leaves out the enemy layer, and Projectile
 * is internal, so it can be reached from elsewhere in the assembly.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG.Misc;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Mirror;
using SensorToolkit;
using UnityEngine;

/// <summary>Veromus's castle: the "castle" dungeon of one room "vr", whose boss spawner brings Veromus with the
/// anchors and skill points his Awake looks up by tag; the city's blocker that lifts once the five other bosses
/// have fallen.</summary>
public static class WorldBossVeromus
{
    public static void Build(GameObject prefabs)
    {
        // Found first, and used only at the end to reach the city room.
        var rooms = Object.FindObjectOfType<RoomManager>();
        var room = WorldRooms.ArenaRoom(prefabs, "vr", "Veromus' Castle");
        var content = room.transform.GetChild(0).gameObject;

        // The castle cluster ("castle" is the veromus key's tag), entered at "vr".
        WorldRooms.BossCluster("Castle", "castle", "vr");

        // One spawn, at (10, 3), the same spot as the VE_Right point.
        WorldRooms.BossSpawner(room, "castle", Boss(prefabs), new Vector3(10f, 3f, 0f)).amount = 1;

        // The arena's anchors and skill points, found by tag when Veromus wakes.
        Point(content, "VE_Right", 10f, 3f);
        Point(content, "VE_Left", -10f, 3f);
        Point(content, "VE_TopRight", 10f, 4f);
        Point(content, "VE_TopLeft", -10f, 4f);
        Point(content, "VE_Center", 0f, 3.5f);
        Point(content, "VE_RazielPosition", 0f, 0f);
        Point(content, "VE_Purge", 0f, 0f);
        Point(content, "PurgatoryPoint", 0f, 6f);
        // Shared tags: two VE_RazielDomePoints at x -6 and 6, three VE_IL_A, two VE_IL_B and three
        // VE_Souls_A.
        foreach (var x in new[] { -6f, 6f }) Point(content, "VE_RazielDomePoints", x, 0f);
        foreach (var x in new[] { -8f, 0f, 8f }) Point(content, "VE_IL_A", x, 0f);
        foreach (var x in new[] { -4f, 4f }) Point(content, "VE_IL_B", x, 0f);
        foreach (var x in new[] { -7f, -2f, 3f }) Point(content, "VE_Souls_A", x, 2f);

        // The city's way to the castle stays blocked until Veromus can be fought.
        var city = rooms.roomList.rooms.First(r => r.id == "city").prefab.transform.GetChild(0).gameObject;
        // The gate goes under the city room prefab's first child; First throws if the room list
        // has no room with id 'city'.
        var gate = WorldScene.Obj("VeromusGate", city);
        // 60 units to the right of the city content's origin.
        gate.transform.localPosition = new Vector3(60f, 0f, 0f);
        gate.AddComponent<VeromusDungeonBlocker>().blocker = WorldScene.Obj("Blocker", gate);
    }

    static void Point(GameObject parent, string tag, float x, float y)
    {
        var go = WorldScene.Obj(tag, parent);
        // Unity accepts only tags defined in the project's tag settings, so each string passed
        // here must be one of them.
        go.tag = tag;
        go.transform.localPosition = new Vector3(x, y, 0f);
    }

    /// <summary>Veromus: an enemy body with his sensors and the areas and projectiles of his skills.</summary>
    static GameObject Boss(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "Veromus", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Animator), typeof(PXFeedbackPlayer), typeof(NoyahID));
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // A tall body: blows from the floor reach him at his anchors' height.
        go.AddComponent<BoxCollider2D>().size = new Vector2(3f, 8f);
        var stats = go.AddComponent<EnemyStats>();
        stats.balanceBase = MobBalanceType.BossFighter;
        stats.patent = MobPatent.Legendary;
        go.AddComponent<StatsModifier>();
        go.AddComponent<EnemyHealth>().isBoss = true;
        go.AddComponent<EnemyReward>();
        WorldRooms.Target(go, "Veromus");
        go.AddComponent<Dravirel.City.MobHurtBox>().type = HurtBoxType.Enemy;

        var v = go.AddComponent<Veromus>();
        // The two Player sensors reach 60. The two soul sensors reach 1 and look for the HeroSoul
        // and Soul tags that the soul prefabs below receive.
        v.player = Sensor(go, "PlayerSensor", 60f, "Player");
        v.heroSensor = Sensor(go, "HeroSensor", 60f, "Player");
        v.heroSoulSensor = Sensor(go, "HeroSoulSensor", 1f, "HeroSoul");
        v.shadowRecoverySoulSensor = Sensor(go, "SoulSensor", 1f, "Soul");
        v.purgatoryPortal = WorldScene.Obj("PurgatoryPortal", go);
        v.castPoint = WorldScene.Obj("CastPoint", go).transform;
        v.bombardCastPosition = WorldScene.Obj("BombardPoint", go).transform;
        v.penitenceCastPoints = new List<Transform> { WorldScene.Obj("PenitencePoint", go).transform };
        // Penitence shots move at (10, 0) and come 0.2 apart, or 0.1 apart in phase two, from a
        // single cast point.
        v.penitenceProjectileSpeed = new Vector2(10f, 0f);
        v.penitenceTimeBetweenProjectiles = 0.2f;
        v.phase2PenitenceTimeBetweenProjectile = 0.1f;
        v.delayToStartCastPurge = 0.5f;
        v.timeCastingPurge = 1f;
        v.razielAnimationName = "Skill3";
        v.horizontalAnimation = "Horizontal";
        v.diagonalAnimation = "Diagonal";
        v.purgeAnimation = "Purge";
        v.purgatoryAnimationName = "Purgatory";
        v.shadowRecoveryAnimationName = "ShadowRecovery";
        v.pagodeAnimation = "Pagode";
        // Runs after the timings and animation names above are set, and before the skill prefabs
        // below are assigned.
        v.GenerateSequence();

        // Areas that hurt the heroes standing in them; projectiles that fly and hurt what they meet.
        v.purgeAOE = Area(prefabs, "PurgeArea", new Vector2(30f, 4f));
        // Skill areas are trigger boxes: purge is 30 by 4, Raziel 40 by 2 and innocence 3 by 6.
        v.razielAOE = Area(prefabs, "RazielArea", new Vector2(40f, 2f));
        v.inocenceAOE = Area(prefabs, "InnocenceArea", new Vector2(3f, 6f));
        v.razielDome = WorldScene.Prefab(prefabs, "RazielDome");
        v.penitenceProjectile = Projectile(prefabs, "PenitenceProjectile");
        v.bombardBullet = Projectile(prefabs, "BombardBullet");
        v.mine = Projectile(prefabs, "Mine");
        v.pagodeBulletPrefab = Projectile(prefabs, "PagodeBullet");
        v.consumeImpact = WorldScene.Prefab(prefabs, "ConsumeImpact", typeof(ImpactFX));
        v.damageParticle = WorldScene.Prefab(prefabs, "PurgatoryImpact", typeof(ImpactFX));
        // Both soul prefabs carry a NetworkIdentity and a collider, and get the tags that the
        // 1-range sensors filter for.
        v.soulHealer = WorldScene.Prefab(prefabs, "Soul", typeof(NetworkIdentity), typeof(BoxCollider2D));
        v.soulHealer.tag = "Soul";
        v.heroSoul = WorldScene.Prefab(prefabs, "HeroSoul", typeof(NetworkIdentity), typeof(BoxCollider2D));
        v.heroSoul.tag = "HeroSoul";
        return go;
    }

    static RangeSensor2D Sensor(GameObject go, string name, float range, string tag)
    {
        var sensor = WorldScene.Obj(name, go).AddComponent<RangeSensor2D>();
        sensor.SensorRange = range;
        // Every layer but the enemy layer: with EnemyLayer 8, 1 << 8 is 256 and the mask clears
        // just that bit.
        sensor.DetectsOnLayers = ~(1 << WorldEnemies.EnemyLayer);
        sensor.EnableTagFilter = true;
        sensor.AllowedTags = new[] { tag };
        return sensor;
    }

    static GameObject Area(GameObject prefabs, string name, Vector2 size)
    {
        // Unlike a projectile, an area has no rigidbody or projectile controller: only a trigger
        // box of the given size and its damager.
        var go = WorldScene.Prefab(prefabs, name);
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
        go.AddComponent<HurtDamager>().hurtsOnlyAllies = false;
        return go;
    }

    internal static GameObject Projectile(GameObject prefabs, string name)
    {
        // Every projectile here gets a 0.5 by 0.5 trigger box, zero gravity, and a hit effect
        // named after it plus 'Hit', with particles and sound.
        var go = WorldScene.Prefab(prefabs, name, typeof(Rigidbody2D));
        go.GetComponent<Rigidbody2D>().gravityScale = 0f;
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.5f, 0.5f);
        go.AddComponent<HurtDamager>().hurtsOnlyAllies = false;
        go.AddComponent<Dravirel.Misc.ProjectileController>().HITFx = WorldScene.Prefab(prefabs, name + "Hit", typeof(ParticleSystem), typeof(AudioSource));
        return go;
    }
}
