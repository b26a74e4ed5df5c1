using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravirel.Boss;
using Dravirel.Economy;
using Dravirel.Entity;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.TALSAREL;
using Dravirel.TALSAREL.Brains;
using Dravirel.TALSAREL.States;
using Dravirel.TALSAREL.States.Slime;
using Dravirel.UI.RPG;
using Mirror;
using SensorToolkit;
using UnityEngine;

/// <summary>The enemies of the world scene: each mob prefab of the entity catalogue made a whole enemy (body,
/// stats, health, rewards, loot, brain and states, vision and body box) from Assets/Data/enemies.tsv, the god
/// spawner's list and effects, the combat exchange that hands out kill rewards, and the boss manager.</summary>
public static class WorldEnemies
{
    public const int GroundLayer = 8, EnemyLayer = 9, PlayerLayer = 10;

    public static void Build(GameObject prefabs, GlobalEntityDatabase entities, Dravirel.Item.Scriptable.GlobalItemDatabase items)
    {
        LayerMask.SetLayerName(GroundLayer, "Ground");
        LayerMask.SetLayerName(EnemyLayer, "Enemy");

        var spawner = Object.FindObjectOfType<GodSpawner>();
        spawner.enemyLayerMask = 1 << EnemyLayer;
        spawner.groundLayerMask = 1 << GroundLayer;
        spawner.staticSealParticle = WorldScene.Prefab(prefabs, "StaticSeal", typeof(ParticleSystem));
        spawner.bloodBatFx = WorldScene.Prefab(prefabs, "BloodBat", typeof(ParticleSystem), typeof(FixedOrientationObject));
        spawner.CollisionFixer = WorldScene.Prefab(prefabs, "CollisionFixer", typeof(Dravirel.DefinitiveCombat.KnockbackBlocker));
        spawner.enemyAffixHeal = WorldScene.Prefab(prefabs, "AffixHeal", typeof(Dravirel.RPG.Misc.ImpactFX));

        // The exchange of blows and kill rewards (the hero's side uses it as well: one per scene).
        var exchange = Object.FindObjectOfType<CombatExchange>() ?? WorldScene.Obj("CombatExchange").AddComponent<CombatExchange>();
        exchange.BloodPlagueSensor ??= WorldScene.Prefab(prefabs, "BloodPlagueSensor", typeof(RangeSensor2D));
        exchange.JudgmentFx ??= WorldScene.Prefab(prefabs, "JudgmentFx", typeof(ParticleSystem));
        exchange.bloodPlagueFx ??= WorldScene.Prefab(prefabs, "BloodPlagueFx", typeof(ParticleSystem));
        exchange.holyHealFx ??= WorldScene.Prefab(prefabs, "HolyHealFx", typeof(ParticleSystem));
        if (Object.FindObjectOfType<ArmorManager>() == null) WorldScene.Obj("ArmorManager").AddComponent<ArmorManager>();
        if (Object.FindObjectOfType<CombatUIConfig>() == null) LootConfig(prefabs);

        WorldEnemyKinds.Interface(prefabs);
        var rows = WorldData.Table("enemies.tsv").ToDictionary(r => r["name"]);
        foreach (var entity in entities.GlobalEntitiesList.Where(e => rows.ContainsKey(e.prefab.name)))
        {
            var row = rows[entity.prefab.name];
            Mob(entity.prefab, row, items);
            spawner.spawnerItems.Add(new GodSpawnerItem { name = row["id"], prefab = entity.prefab });
        }

        // The rooms' floors that heroes and enemies stand on.
        foreach (var room in Object.FindObjectOfType<Dravirel.Rooms.RoomManager>().roomList.rooms)
        {
            var floor = WorldScene.Obj("Floor", room.prefab);
            floor.layer = GroundLayer;
            floor.transform.localPosition = new Vector3(0, -1, 0);
            floor.AddComponent<BoxCollider2D>().size = new Vector2(400, 1);
        }

        // The rooms' populations: a spawn table (the biome's mobs) and the spawn cards the mobs appear on.
        if (Object.FindObjectOfType<Dravirel.Spawn.SpawnManager>() == null) WorldScene.Obj("SpawnManager").AddComponent<Dravirel.Spawn.SpawnManager>();
        var spawns = Object.FindObjectOfType<Dravirel.Spawn.SpawnManager>();
        spawns.tag = "SpawnManager";
        // The heroes' transforms that the despawners measure from: the network manager's list, renewed as heroes join.
        var net = Object.FindObjectOfType<Dravirel.MONNetwork.MONNetworkManager>().gameObject;
        spawns.clientTransformSync = net.AddComponent<Dravirel.Network.ClientTransformSync>();
        spawns.clientTransformSync.quadrantManager = net.AddComponent<Dravirel.World.QuadrantManager>();
        WorldScene.Obj("SpawnParticleManager").AddComponent<Dravirel.SpawnSystem.SpawnParticleManager>().prefab =
            WorldScene.Prefab(prefabs, "SpawnParticle", typeof(ParticleSystem));
        var roomList = Object.FindObjectOfType<Dravirel.Rooms.RoomManager>().roomList.rooms;
        foreach (var row in WorldData.Table("roomspawns.tsv"))
        {
            var room = roomList.First(r => r.id == row["room"]).prefab.GetComponent<Dravirel.Rooms.RoomData>();
            room.spawnData ??= ScriptableObject.CreateInstance<Dravirel.SpawnSystem.BiomeSpawn>();
            room.spawnData.mobs.Add(new Dravirel.SpawnSystem.MobSpawnData
            {
                mob = entities.GlobalEntitiesList.First(e => e.prefab.name == row["mob"]).prefab,
                chance = float.Parse(row["chance"]),
            });
            room.maxMobs = int.Parse(row["maxMobs"]);
            var cards = room.transform.Find("cards")?.gameObject ?? WorldScene.Obj("cards", room.gameObject);
            var card = WorldScene.Obj("SpawnCard", cards).AddComponent<Dravirel.SpawnSystem.SpawnCard>();
            card.transform.localPosition = new Vector3(float.Parse(row["cardX"]), 0, 0);
            card.archetypes.Add((Archetype)System.Enum.Parse(typeof(Archetype), row["archetype"]));
        }

        // The difficulty presets (extra mob levels, reward bonuses); their balance tables move enemies at the speeds
        // the assets hold (units a physics step).
        var difficulty = Object.FindObjectOfType<Difficulty>();
        foreach (var row in WorldData.Table("difficulties.tsv"))
        {
            var preset = ScriptableObject.CreateInstance<DifficultyData>();
            preset.name = row["preset"];
            preset.mobBonusLevels = int.Parse(row["mobBonusLevels"]);
            preset.xpBonus = float.Parse(row["xpBonus"], System.Globalization.CultureInfo.InvariantCulture);
            preset.goldBonus = float.Parse(row["goldBonus"], System.Globalization.CultureInfo.InvariantCulture);
            preset.lootAmountBonus = float.Parse(row["lootAmountBonus"], System.Globalization.CultureInfo.InvariantCulture);
            foreach (var table in new[] { preset.fighter, preset.mage, preset.ranged, preset.tanker, preset.bossFighter })
                table.moveSpeed = AnimationCurve.Linear(1, 150, 80, 200);
            typeof(Difficulty).GetField(row["preset"]).SetValue(difficulty, preset);
        }
        difficulty.GetDifficulty(difficulty.difficulty);

        // The boss fight: the forest boss and the point it appears at, in the forest.
        var bosses = WorldScene.Obj("BossManager").AddComponent<BossManager>();
        Object.FindObjectOfType<Dravirel.General.NonNetworkReferenceHolder>().bossManager = bosses;
        var forest = Object.FindObjectOfType<Dravirel.Rooms.RoomManager>().roomList.rooms.First(r => r.id == "forest").prefab;
        var point = WorldScene.Obj("JungleBossSpawnPoint", forest);
        point.tag = "JungleBossSpawnPoint";
        point.transform.localPosition = new Vector3(12, 1, 0);
        point.AddComponent<BossPoint>().boss = BossType.ForestBoss;
        bosses.forestBoss = new Boss
        {
            type = BossType.ForestBoss,
            bossPrefab = entities.GlobalEntitiesList.First(e => e.prefab.name == "ForestBoss").prefab,
        };
    }

    /// <summary>The hero's parts the enemies deal with: the target they see and chase, the hurt box their blows
    /// land on, the knockback they give. Each only when the hero has none yet.</summary>
    public static void Hero(GameObject hero)
    {
        // The heroes' own layer, that the vision of the enemies looks on.
        LayerMask.SetLayerName(PlayerLayer, "Player");
        hero.layer = PlayerLayer;
        if (hero.GetComponent<Dravirel.RPG.Hero>() == null) hero.AddComponent<Dravirel.RPG.Hero>().heroes = Heroes.Vylat;
        if (hero.GetComponent<Rigidbody2D>() == null) hero.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        if (hero.GetComponent<PXKnockback>() == null) hero.AddComponent<PXKnockback>().isPlayer = true;
        if (hero.GetComponent<Hurtbox>() == null) WorldScene.Set(hero.AddComponent<Hurtbox>(), "_animator", hero.GetComponent<Animator>());
    }

    /// <summary>One enemy prefab: body on the enemy layer, the stat, health, reward and loot parts, the brain with
    /// its states, a vision sensor below it and a body box that hurts the hero on touch.</summary>
    static void Mob(GameObject go, Dictionary<string, string> row, Dravirel.Item.Scriptable.GlobalItemDatabase items)
    {
        go.layer = EnemyLayer;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody2D>().gravityScale = 4f;
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        go.AddComponent<NoyahID>();
        var stats = go.AddComponent<EnemyStats>();
        stats.currentLevel = int.Parse(row["currentLevel"]);
        stats.balanceBase = (MobBalanceType)System.Enum.Parse(typeof(MobBalanceType), row["balanceBase"]);
        stats.patent = (MobPatent)System.Enum.Parse(typeof(MobPatent), row["patent"]);
        var health = go.AddComponent<EnemyHealth>();
        health.isBoss = row["brain"] == "ForestBoss";
        go.AddComponent<StatsModifier>();
        go.AddComponent<Stun>();
        go.AddComponent<PXKnockback>();
        go.AddComponent<Dravirel.City.MobHurtBox>().type = HurtBoxType.Enemy;
        go.AddComponent<Archetypes>().archetypes.Add((Archetype)System.Enum.Parse(typeof(Archetype), row["archetype"]));
        go.AddComponent<EnemyReward>();
        // The kill counters of the bestiary and of the bosses (Steam's stats: they count only with Steam signed in).
        go.AddComponent<BestiaryAchievement>();
        if (health.isBoss) go.AddComponent<SpecificMobKillerAchievement>().id = row["id"];
        // The popups of the blows it takes (and of the retaliation the hero's hurt box sends back).
        go.AddComponent<DamagePopupManager>().pivot = go.transform;
        WorldEnemyKinds.HealthBar(go, health.isBoss);
        var enemy = go.AddComponent<Enemy>();
        enemy.defaultName = row["defaultName"];
        enemy.translationId = row["translationId"];
        (enemy.stats, enemy.health) = (stats, health);
        go.AddComponent<MobLoot>().loot = new List<LootSet>
        {
            new LootSet { item = items.items.First(i => i.ID == row["loot"]), minAmount = 1, maxAmount = 1, chance = float.Parse(row["lootChance"]) },
        };

        AIBrain brain;
        switch (row["brain"])
        {
            case "Slime":
                go.AddComponent<Dravirel.TALSAREL.States.Idle>().isSlime = true;
                brain = go.AddComponent<AISlime>();
                break;
            case "ForestBoss":
                var boss = go.AddComponent<AIForestBoss>();
                go.AddComponent<Dravirel.TALSAREL.States.Idle>();
                go.AddComponent<Wandering>();
                go.AddComponent<SimpleChasing>();
                go.AddComponent<Boomerang>();
                go.AddComponent<BossDeath>();
                go.AddComponent<PXFeedbackPlayer>();
                boss.playerSensor = Sensor(go, "PlayerSensor", 40f);
                boss.boomerangObject = Axe(go.transform.parent.gameObject);
                // The poison stomp's area: a zone that hurts the heroes standing in it.
                boss.poisonPrefab = WorldScene.Obj("PoisonArea", go.transform.parent.gameObject);
                var area = boss.poisonPrefab.AddComponent<BoxCollider2D>();
                area.isTrigger = true;
                area.size = new Vector2(6, 2);
                boss.poisonPrefab.AddComponent<HurtDamager>().hurtsOnlyAllies = false;
                // The rock stomp's rock: a shot sent down from above, that hurts the first hero it falls on (not its boss).
                boss.rockProjectile = WorldBossVeromus.Projectile(go.transform.parent.gameObject, "Rock");
                boss.rockProjectile.GetComponent<HurtDamager>().hurtsOnlyMobs = true;
                brain = boss;
                break;
            default:
                brain = WorldEnemyKinds.Brain(go, row["brain"], stats);
                break;
        }
        var ground = WorldScene.Obj("GroundCheck", go);
        ground.transform.localPosition = new Vector3(0, -0.5f, 0);
        if (brain != null)
        {
            brain.groundCheck = ground.transform;
            brain.whatIsGround = 1 << GroundLayer;
            brain.vision = Sensor(go, "Vision", 12f);
        }

        var body = WorldScene.Obj("BodyBox", go);
        body.layer = EnemyLayer;
        var box = body.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(1.6f, 1.6f);
        var damager = body.AddComponent<HurtDamager>();
        damager.isBodybox = true;
        damager._stats = stats;
        damager.hurtsOnlyAllies = false;
        damager.applyKnockback = true;
    }

    /// <summary>The forest boss's axe: a weightless body that flies out, hurts the heroes it passes through (as many
    /// as it meets) and comes back to the boss's hands.</summary>
    static GameObject Axe(GameObject prefabs)
    {
        var axe = WorldScene.Obj("Axe", prefabs);
        axe.layer = EnemyLayer;
        axe.AddComponent<Rigidbody2D>().gravityScale = 0f;
        var box = axe.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(1.5f, 1.5f);
        axe.AddComponent<HurtDamager>().hurtsOnlyAllies = false;
        var flight = axe.AddComponent<Dravirel.Misc.ProjectileController>();
        flight.isBommerang = true;
        flight.maxHits = int.MaxValue;
        flight.HITFx = WorldScene.Prefab(prefabs, "AxeHit", typeof(ParticleSystem));
        return axe;
    }

    /// <summary>A sensor below the enemy that sees the heroes (tag Player) within its range.</summary>
    public static RangeSensor2D Sensor(GameObject go, string name, float range)
    {
        var sensor = WorldScene.Obj(name, go).AddComponent<RangeSensor2D>();
        sensor.SensorRange = range;
        sensor.DetectsOnLayers = ~(1 << EnemyLayer);
        sensor.EnableTagFilter = true;
        sensor.AllowedTags = new[] { "Player", "NinnSummon" };
        return sensor;
    }

    /// <summary>The dropped item's prefab that mob loot throws: body, pickup sensor and pickup area.</summary>
    static void LootConfig(GameObject prefabs)
    {
        var config = WorldScene.Obj("CombatUIConfig").AddComponent<CombatUIConfig>();
        var item = WorldScene.Prefab(prefabs, "ItemEntity", typeof(RangeSensor2D));
        var area = WorldScene.Obj("Area", item);
        area.AddComponent<BoxCollider2D>().isTrigger = true;
        area.AddComponent<Dravirel.Misc.LootEntityArea>();
        var entity = item.AddComponent<Project.Framework.Items.ItemEntity>();
        WorldScene.Set(entity, "_spriteRenderer", item.AddComponent<SpriteRenderer>());
        WorldScene.Set(entity, "_collider", item.AddComponent<BoxCollider2D>());
        WorldScene.Set(entity, "_rb2d", item.AddComponent<Rigidbody2D>());
        item.GetComponent<RangeSensor2D>().DetectsOnLayers = 1 << GroundLayer;
        config.ItemEntity = item;
    }
}
