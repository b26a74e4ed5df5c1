using Dravirel.Economy;
using Dravirel.Familiars;
using Dravirel.Inventory;
using Dravirel.MONNetwork;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.Rooms;
using Dravirel.RPG.Talents;
using Mirror;
using SensorToolkit;
using UnityEngine;

/// <summary>The hero prefab: the player object the network manager spawns for a connection, with the parts
/// that hold the character (vitals, level, money, inventory, travel) and restore it from the save.</summary>
public static class WorldHero
{
    public const int InvincibleLayer = 30;

    public static GameObject Build(GameObject prefabs)
    {
        var hero = WorldScene.Obj("Hero", prefabs);
        hero.tag = "Player";
        hero.AddComponent<NetworkIdentity>();
        // The hero stands on and is stopped by the platform layers only (the ground), not by the mobs' bodies.
        hero.AddComponent<MoreMountains.CorgiEngine.CorgiController>().PlatformMask = 1 << WorldEnemies.GroundLayer;
        hero.AddComponent<MoreMountains.CorgiEngine.Character>();
        hero.AddComponent<NoyahID>();
        hero.AddComponent<PlayerName>();
        // The level first: the stats, vitals and money read Level.Instance when they start.
        hero.AddComponent<Level>();
        Attributes(hero.AddComponent<Stats>());
        var health = hero.AddComponent<Health>();
        health.animator = hero.AddComponent<Animator>();
        // The sensor finds the zones that make the hero invincible, which lie on their own layer.
        LayerMask.SetLayerName(InvincibleLayer, "Invincible");
        health.invencibilitySensor = WorldScene.Obj("InvencibilitySensor", hero).AddComponent<RangeSensor2D>();
        health.invencibilitySensor.SensorRange = 1f;
        health.invencibilitySensor.DetectsOnLayers = 1 << InvincibleLayer;
        hero.AddComponent<Mana>();
        hero.AddComponent<Immunity>();
        var sprite = hero.AddComponent<SpriteRenderer>();
        WorldScene.Set(hero.AddComponent<PlayerDHMOT>(), "_sprite", sprite);
        hero.AddComponent<Swift>().sprite = sprite;
        hero.AddComponent<Dravirel.Relics.Relics>();
        hero.AddComponent<Wallet>();
        hero.AddComponent<PlayerInventory>();
        hero.AddComponent<LootHandler>();
        hero.AddComponent<Passport>();
        hero.AddComponent<FamiliarOwner>();
        var talents = hero.AddComponent<TalentManager>();
        talents.tree = WorldScene.Obj("Talents", hero).AddComponent<TalentTree>();
        // One talent of the tree: Spring, open from level 1.
        var spring = WorldScene.Obj("Spring", talents.tree.gameObject).AddComponent<Spring>();
        spring.id = 1;
        spring.name = "Spring";
        spring.talentManager = talents;
        hero.AddComponent<MONPlayerLoad>();
        WorldCombat.BuildHero(hero);
        WorldGathering.BuildHero(hero);
        WorldItems.BuildHero(hero);
        WorldRooms.Hero(hero);
        WorldEnemies.Hero(hero);
        WorldCity.BuildHero(hero);
        WorldNpcs.Hero(hero);
        WorldStations.Hero(hero);
        return hero;
    }

    /// <summary>The stats as the prefab holds them (Assets/Data/hero-stats.tsv): each attribute's name, floor and
    /// its growth from level 1 to level 50.</summary>
    static void Attributes(Stats stats)
    {
        foreach (var row in WorldData.Table("hero-stats.tsv"))
        {
            var attribute = (Attribute)typeof(Stats).GetField(row["field"]).GetValue(stats);
            attribute.name = row["name"];
            attribute.minValue = Number(row["minValue"]);
            attribute.growthCurve = AnimationCurve.Linear(1, Number(row["level1"]), 50, Number(row["level50"]));
        }
    }

    internal static float Number(string text) => float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
}
