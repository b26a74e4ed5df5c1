using Dravirel.Network;
using Dravirel.Factions;
using Dravirel.NPC;
using Dravirel.Portals;
using Dravirel.Repositories;
using Dravirel.Spawn;
using Dravirel.World;
using Dravirel.World.Entities;
using Mirror;
using Project.Framework.Spawn.Deprecated;
using UnityEngine;

/// <summary>The chunk world's older parts: the entity repositories and managers found by tag (ores, herbs, vines and
/// the chest pool, their cooldowns and instantiator), the static entity repository beside the dynamic ones, the
/// chunk instantiator's spawn finder, the faction building with its despawner, the spawn manager with the wanderer it
/// despawns when no player is near (the NPC the player load finds), and the hero's portal summoner with the safe
/// portal pair it opens.</summary>
public static class ChunkParts
{
    public static void Build(GameObject prefabs, GameObject hero, ClientTransformSync transforms)
    {
        var repository = WorldScene.Obj("EntityRepository");
        repository.tag = "EntityRepository";
        repository.AddComponent<EntityInstantiatorDeprecated>();
        var ores = repository.AddComponent<OreRepository>();
        var herbs = repository.AddComponent<HerbRepository>();
        repository.AddComponent<VineRepository>();
        var chests = repository.AddComponent<ChestRepository>();
        var provider = Object.FindObjectOfType<EntityRepositoryProvider>();
        foreach (var pool in provider.GetComponents<DynamicEntityRepository>())
            foreach (var entity in pool.entites) chests.chests.Add((Dravirel.Scriptable.DynamicChunkEntity)entity);
        var manager = WorldScene.Obj("EntityManager");
        manager.tag = "EntityManager";
        var dynamic = manager.AddComponent<DynamicEntityManager>();
        (dynamic.ores, dynamic.herbs, dynamic.chests) = (ores, herbs, chests);
        var cooldowns = WorldScene.Obj("EntityCooldownManager");
        cooldowns.tag = "EntityCooldownManager";
        cooldowns.AddComponent<EntityCooldownManager>();
        var statics = WorldScene.Obj("StaticEntities", provider.gameObject).AddComponent<StaticEntityRepository>();
        statics.tag = "StaticEntity";
        WorldScene.Set(provider, "staticEntitiesRepositories", new System.Collections.Generic.List<EntityRepository> { statics });

        var chunks = GameObject.FindWithTag("ChunkManager");
        var finder = chunks.AddComponent<SpawnFinder>();
        finder.loadedChunks = Object.FindObjectOfType<ChunkRepository>();
        WorldScene.Set(chunks.GetComponent<ChunkInstantiator>(), "_spawnFinder", finder);

        // A faction's building, made by name over Photon on a chunk's faction spot.
        var building = WorldScene.Prefab(prefabs, "FactionBuilding", typeof(Photon.Pun.PhotonView), typeof(Dravirel.Combat.Damageable), typeof(FactionDespawner));
        Resources.Register(building.name, building);
        Object.FindObjectOfType<WorldMaker>().factionPrefab.GetComponent<Faction>().defaultBuildingPrefab = building;

        var spawns = GameObject.FindWithTag("SpawnManager").AddComponent<SpawnManager>();
        spawns.clientTransformSync = transforms;
        var wanderer = WorldScene.Obj("Wanderer");
        wanderer.transform.position = new Vector3(84f, 1f, 0f);
        wanderer.AddComponent<NetworkIdentity>();
        // It stands where it is, and players pass through it.
        wanderer.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        wanderer.AddComponent<BoxCollider2D>().isTrigger = true;
        var npc = wanderer.AddComponent<NPCFinder>();
        (npc.NpcName, npc.FSMObj) = ("Wanderer", wanderer);
        wanderer.AddComponent<PlayMakerFSM>();
        wanderer.AddComponent<DespawnerNPC>().OnDespawn = new UnityEngine.Events.UnityEvent();
        wanderer.SetActive(false);

        var safe = WorldScene.Obj("SafePortal");
        safe.tag = "SafePortal";
        safe.AddComponent<NetworkIdentity>();
        var portals = safe.AddComponent<NetworkPortalManager>();
        (portals.portal, portals.fade) = (WorldScene.Prefab(prefabs, "SafePortalDoor", typeof(NetworkIdentity), typeof(BoxCollider2D)), WorldScene.Obj("Fade", GameObject.Find("HUD")));
        portals.fade.SetActive(false);
        WorldScene.Obj("Light", portals.portal);
        // The hero walks into the portal to jump through it.
        portals.portal.tag = "Portal";
        portals.portal.GetComponent<BoxCollider2D>().isTrigger = true;
        safe.SetActive(false);
        hero.AddComponent<PortalManager>();
    }
}
