using System.Collections.Generic;
using System.Linq;
using Dravirel;
using Dravirel.Economy;
using Dravirel.Game;
using Dravirel.MONNetwork.Core;
using Dravirel.NPCS;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Sensors;
using Dravirel.TALSAREL;
using Mirror;
using SensorToolkit;
using UnityEngine;

/// <summary>The city's people: the NPCs the NPC manager spawns at their places when the world loads (and revives),
/// from Assets/Data/npcs.tsv; the citizens the rooms free from their nodes, from npc-citizens.tsv; the items that act
/// on them (npc-items.tsv); and the hero's reach for a citizen to rescue.</summary>
public static class WorldNpcs
{
    public const string CitizenTag = "Citzen";
    public const int NpcLayer = 16;

    public static void Build(GameObject prefabs)
    {
        // The NPCs stand in the city, laid out by the room manager at its place in the room list.
        var rooms = Object.FindObjectOfType<RoomManager>();
        int city = rooms.roomList.rooms.FindIndex(r => r.id == "city");
        float cityX = rooms.worldContainer.position.x + rooms.physicalDistanceBetweenEachRoom * (city + 1);
        LayerMask.SetLayerName(NpcLayer, "NPC");
        // The towers' bolt hurts only the enemies: it passes over the NPCs.
        Physics2D.IgnoreLayerCollision(WorldLotHurt.BoltLayer, NpcLayer);
        var manager = Object.FindObjectOfType<NPCManager>();
        manager.gameObject.AddComponent<Dravirel.City.NPCDirector>();
        var places = WorldScene.Obj("NPCPoints");
        foreach (var row in WorldData.Table("npcs.tsv"))
        {
            var point = WorldScene.Obj(row["name"] + "Point", places).transform;
            point.gameObject.AddComponent<NPCSpawnRevindicator>();
            point.position = new Vector3(cityX + float.Parse(row["x"], System.Globalization.CultureInfo.InvariantCulture), 0f, 0f);
            manager.npcs.Add(new Dravirel.NPCS.NPC { id = row["id"], prefab = Npc(prefabs, row), point = point, isAlive = true });
        }

        // The cage stands between the relic and the city portal, out of every site's and station's reach.
        Cage(rooms, -33f);

        // The items that act on the NPCs (the phoenix feather brings the dead back).
        var mon = Object.FindObjectOfType<MistsOfNoyah>();
        var database = Object.FindObjectOfType<Database>();
        var blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        foreach (var row in WorldData.Table("npc-items.tsv"))
        {
            var item = ScriptableObject.CreateInstance<Dravirel.Item.Scriptable.Item>();
            item.name = item.ID = row["ID"];
            item.type = (Dravirel.Item.ItemType)System.Enum.Parse(typeof(Dravirel.Item.ItemType), row["type"]);
            item.defaultTitle = row["defaultTitle"];
            item.stackable = bool.Parse(row["stackable"]);
            item.sprite = blank;
            mon.itemDatabase.items.Add(item);
            database.items.Add(item);
        }

        // The citizens a room frees where a resource was not found.
        var repository = WorldScene.Obj("CitzenRepository").AddComponent<CitzenRepository>();
        foreach (var row in WorldData.Table("npc-citizens.tsv"))
        {
            var loot = mon.itemDatabase.items.First(i => i.ID == row["loot"]);
            repository.citzens.Add(Citizen(prefabs, row["name"], loot, int.Parse(row["amount"])));
        }
    }

    /// <summary>The hero's reach: the interaction detector (shared with the other interactions) also finds
    /// citizens.</summary>
    public static void Hero(GameObject hero)
    {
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
        sensor.AllowedTags = sensor.AllowedTags.Concat(new[] { CitizenTag }).ToArray();
    }

    /// <summary>An NPC: a body with the health, stats and reward of a level-<c>level</c> fighter, the hurt box the
    /// enemies' blows land on, a fighter's brain with its states (frozen at its place out of invasions; in one it
    /// chases the enemies its vision sees and strikes them with its attack box, which spares the heroes), and its
    /// controller.</summary>
    static GameObject Npc(GameObject prefabs, Dictionary<string, string> row)
    {
        var go = WorldScene.Prefab(prefabs, row["name"], typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Animator));
        // On its own layer, which the invaders' vision looks on.
        go.layer = NpcLayer;
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // The body is a trigger: the hero walks past the NPCs.
        var body = go.AddComponent<BoxCollider2D>();
        body.size = new Vector2(1, 2);
        body.isTrigger = true;
        go.AddComponent<NoyahID>();
        var stats = go.AddComponent<EnemyStats>();
        stats.currentLevel = int.Parse(row["level"]);
        go.AddComponent<EnemyHealth>();
        go.AddComponent<StatsModifier>();
        go.AddComponent<EnemyReward>();
        go.AddComponent<Stun>();
        go.AddComponent<PXKnockback>();
        go.AddComponent<Archetypes>();
        go.AddComponent<Dravirel.City.MobHurtBox>().type = HurtBoxType.NPC;
        go.AddComponent<Enemy>().defaultName = row["name"];
        var brain = go.AddComponent<Dravirel.TALSAREL.Brains.AIFighter>();
        brain.vision = EnemySensor(go, "Vision", 10f);
        brain.attackSensor = EnemySensor(go, "AttackSensor", 2f);
        brain.timeToNextAttack = 1f;
        WorldEnemyKinds.Attacks(go, stats, "Attack");
        var attack = go.transform.Find("AttackBox").gameObject;
        attack.layer = go.layer;
        attack.GetComponent<HurtDamager>().hurtsOnlyAllies = true;
        brain.groundCheck = WorldScene.Obj("GroundCheck", go).transform;
        brain.groundCheck.localPosition = new Vector3(0, -0.5f, 0);
        brain.whatIsGround = 1 << WorldEnemies.GroundLayer;
        go.AddComponent<NPCController>();
        go.AddComponent<Dravirel.NPC.NPCDead>().NpcName = row["id"];
        return go;
    }

    static RangeSensor2D EnemySensor(GameObject go, string name, float range)
    {
        var sensor = WorldScene.Obj(name, go).AddComponent<RangeSensor2D>();
        sensor.SensorRange = range;
        sensor.DetectsOnLayers = 1 << WorldEnemies.EnemyLayer;
        return sensor;
    }

    /// <summary>A trapped NPC's cage in the city: a trigger the hero's load notices, with its cage sprite.</summary>
    static void Cage(RoomManager rooms, float x)
    {
        var content = rooms.roomList.rooms.First(r => r.id == "city").prefab.transform.GetChild(0).gameObject;
        var go = WorldScene.Obj("NPCCage", content);
        go.tag = "TrappedNPC";
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        go.AddComponent<NetworkIdentity>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var cage = go.AddComponent<NPCCage>();
        cage.id = "caged";
        cage.cageSprite = WorldScene.Obj("Cage", go).AddComponent<SpriteRenderer>();
        cage.feedback = go.AddComponent<MoreMountains.Feedbacks.MMFeedbacks>();
    }

    /// <summary>A citizen: a trigger tagged for the hero's reach, with the loot it gives when freed.</summary>
    static GameObject Citizen(GameObject prefabs, string name, Dravirel.Item.Scriptable.Item loot, int amount)
    {
        var go = WorldScene.Prefab(prefabs, name, typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Animator));
        go.tag = CitizenTag;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var citizen = go.AddComponent<Citzen>();
        citizen.loot = new List<LootSet> { new LootSet { item = loot, minAmount = amount, maxAmount = amount, chance = 100f } };
        citizen.freedFeedback = go.AddComponent<MoreMountains.Feedbacks.MMFeedbacks>();
        go.AddComponent<CitzenInspector>();
        return go;
    }
}
