using Dravirel.DefinitiveEntitySystem;
using Dravirel.Factions;
using Dravirel.World;
using Mirror;
using UnityEngine;

/// <summary>The chunk world's factions: the director of the five factions and the chaos, keyed by this world's
/// NetworkWorld (a networked scene object, waiting for the server); in every room a faction point, which on the server
/// asks its biome's faction for a building slot and, when one is free, places the biome's faction building: a Unit that,
/// struck down, marks its point gathered and gives the faction's building up. A faction's attack (at 5 buildings, and the
/// chaos's on each seventh evening) sets its biome event and shows its portals until the hero strikes them down.</summary>
public static class ChunkFactions
{
    public static void Build(GameObject prefabs)
    {
        var go = WorldScene.Obj("Factions");
        go.SetActive(false);
        go.AddComponent<NetworkIdentity>();
        var director = go.AddComponent<FactionsDirector>();
        director.timeManager = Object.FindObjectOfType<Dravirel.Time.TimeCounter>();
        director.networkWorld = Object.FindObjectOfType<Dravirel.DefinitiveNetwork.NetworkWorld>();
        foreach (var name in new[] { "Orcs", "Nomads", "IceTrolls", "Tikis", "Locust", "Chaos" })
        {
            var manager = WorldScene.Obj(name, go).AddComponent<FactionManager>();
            manager.type = name == "Chaos" ? FactionKind.Locust : (FactionKind)System.Enum.Parse(typeof(FactionKind), name);
            manager.director = director;
            manager.eventKey = name.ToLowerInvariant();
            manager.InvasionObject = WorldScene.Obj("Portals", manager.gameObject);
            // Its attack's portals east of the hero's start, shown with the attack, and the invasion manager beside them,
            // which ends the attack once the hero has struck them all down.
            var invasion = manager.InvasionObject.AddComponent<InvasionManager>();
            invasion.faction = manager;
            for (int i = 0; i < 2; i++)
            {
                var portal = WorldScene.Obj("Portal" + i, manager.InvasionObject);
                portal.transform.position = new Vector3(14f + 8f * i, 1f, 0f);
                invasion.portals.Add(Struck(portal));
            }
            typeof(FactionsDirector).GetField(name).SetValue(director, manager);
        }

        // The building stands 4 below its point (its FactionWorldEntity's yOffset), on the room's ground.
        var building = WorldScene.Prefab(prefabs, "FactionCamp", typeof(NetworkIdentity));
        Struck(building);
        building.AddComponent<Dravirel.Utils.FactionWorldEntity>();
        // The faction counts, in the bag's character panel beside the hero's stats.
        var character = Object.FindObjectOfType<Dravirel.Item.Inventory>().inventory.transform.Find("Character").gameObject;
        var ui = WorldScene.Obj("Factions", character).AddComponent<FactionUI>();
        TMPro.TextMeshProUGUI Count(string name) => WorldScene.Obj(name, ui.gameObject).AddComponent<TMPro.TextMeshProUGUI>();
        (ui.orcBuildings, ui.nomadsBuildings, ui.iceTrollsBuildings) = (Count("Orcs"), Count("Nomads"), Count("IceTrolls"));
        (ui.tikisBuildings, ui.locustBuildings) = (Count("Tikis"), Count("Locust"));
        foreach (var biome in Object.FindObjectOfType<WorldMaker>().biomes)
        {
            if (biome == null) continue;
            biome.FactionBuilding = building;
            foreach (var room in biome.SurfacePassage) Point(room.roomPrefab);
            foreach (var room in biome.Passage) Point(room.roomPrefab);
        }
    }

    /// <summary>A camp or a portal stands 4 high on the enemies' layer, so the hero's sword strikes it (the unit takes hits
    /// through its damageable).</summary>
    static Unit Struck(GameObject go)
    {
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        go.layer = ChunkCombat.MobLayer;
        var box = go.AddComponent<BoxCollider2D>();
        (box.isTrigger, box.size) = (true, new Vector2(4f, 4f));
        var unit = go.AddComponent<Unit>();
        (unit.hp, unit.isNpc, unit.shouldHaveDespawner, unit.KnockbackResistance) = (20, true, false, 1000);
        WorldScene.Set(unit, "_animator", go.AddComponent<Animator>());
        go.AddComponent<Dravirel.DefinitiveCombat.NetworkDamageable>();
        return unit;
    }

    static void Point(GameObject room)
    {
        var point = WorldScene.Obj("FactionPoint", room);
        point.transform.localPosition = new Vector3(40f, 5f, 0f);
        point.AddComponent<WorldEntity>().type = WorldEntityType.Faction;
    }
}
