using System.Collections.Generic;
using Dravirel.DefinitiveEntitySystem;
using Dravirel.Economy;
using Dravirel.Game;
using Dravirel.Scriptable;
using Dravirel.World;
using Mirror;
using UnityEngine;

/// <summary>The chunk world's definitive entity system: the manager of the spawn points' states, and in every room a
/// chest point that, on the server, rolls its biome's chest table and places a chest prop (a Unit that reports back to
/// its point when broken, and goes with the room). The ground items the hero's bag drops through its ItemDropper
/// (MistsOfNoyah's item and coin prefabs, coins worth their MonetaryLoot), and the herb beside the start that grows
/// through its phases on the clock.</summary>
public static class ChunkEntities
{
    public static void Build(GameObject prefabs, MistsOfNoyah mon, GameObject hero)
    {
        WorldScene.Obj("WorldEntities").AddComponent<WorldEntityManager>();
        var chest = WorldScene.Prefab(prefabs, "ChestProp", typeof(NetworkIdentity), typeof(SpriteRenderer));
        chest.AddComponent<BoxCollider2D>().isTrigger = true;
        var unit = chest.AddComponent<Unit>();
        (unit.hp, unit.isNpc, unit.shouldHaveDespawner) = (30, true, false);
        chest.AddComponent<Dravirel.Utils.Killable>();
        var table = ScriptableObject.CreateInstance<GatherSettings>();
        table.gatherSettings.Add(new GatherSetting { chance = 100, levelSpan = new LevelSpan { min = 0, max = 99 }, prefab = chest });
        var maker = Object.FindObjectOfType<WorldMaker>();
        foreach (var biome in maker.biomes)
        {
            if (biome == null) continue;
            biome.chestGather = table;
            foreach (var room in biome.SurfacePassage) Point(room.roomPrefab, WorldEntityType.Chest, 80f);
            foreach (var room in biome.Passage) Point(room.roomPrefab, WorldEntityType.Chest, 80f);
        }

        hero.AddComponent<Dravirel.Utils.ItemDropper>();
        mon.itemObject = Ground(prefabs, "GroundItem", 0);
        mon.copperPrefab = Ground(prefabs, "CopperCoin", 1);
        mon.silverPrefab = Ground(prefabs, "SilverCoin", 100);
        mon.goldPrefab = Ground(prefabs, "GoldCoin", 10000);

        var herb = WorldScene.Obj("Herb");
        herb.transform.position = new Vector3(-8f, 0f, 0f);
        var phases = herb.AddComponent<PhaseProvider>();
        foreach (var (name, minutes) in new[] { ("Sprout", 1), ("Bloom", 0) })
            phases.phases.Add(new GatheringPhases { name = name, timeToComplete = minutes, dayPrefab = WorldScene.Obj(name, herb) });
        herb.AddComponent<PhaseStateProvider>().phasesProvider = phases;
        herb.AddComponent<Phasing>();
        herb.AddComponent<PhaseObjectActivator>();
    }

    static void Point(GameObject room, WorldEntityType type, float x)
    {
        var point = WorldScene.Obj(type + "Point", room);
        point.transform.localPosition = new Vector3(x, 1f, 0f);
        point.AddComponent<WorldEntity>().type = type;
    }

    /// <summary>A ground item, a variant of the wood log's prefab (it floats where dropped and, once collectable, goes to
    /// the hero); a coin is worth its value.</summary>
    static GameObject Ground(GameObject prefabs, string name, int value)
    {
        var go = Object.Instantiate(prefabs.transform.Find("WoodLog").gameObject, prefabs.transform);
        go.name = name;
        if (value > 0) go.AddComponent<MonetaryLoot>().value = value;
        return go;
    }
}
