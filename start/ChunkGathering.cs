using UnityEngine;

/// <summary>
/// A tree near the chunk world's start that the hero fells with its HeroInteractionController (E inside the tree's
/// trigger, on the gathering layer): a GatheringResource whose hits shake the main camera and play the chop particle,
/// and which, felled, throws its wood; each log is a loot magnet (Dravirel.Items.LootMagnet, with the ItemEntity that names its item, switched off as the
/// ground item's own mover) that, once collectable,
/// floating where the throw leaves it, goes to the hero within its reach and into the bag as the item "wood".
/// </summary>
public static class ChunkGathering
{
    public const int GatheringLayer = 10;

    public static void Build(GameObject prefabs)
    {
        LayerMask.SetLayerName(GatheringLayer, "Gathering");
        var camera = GameObject.FindGameObjectWithTag("MainCamera");
        var blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

        var log = WorldScene.Prefab(prefabs, "WoodLog", typeof(Mirror.NetworkIdentity), typeof(Rigidbody2D), typeof(SpriteRenderer));
        log.GetComponent<SpriteRenderer>().sprite = blank;
        var body = log.GetComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.drag = 5;
        var reach = log.AddComponent<CircleCollider2D>();
        reach.isTrigger = true;
        reach.radius = 2.5f;
        var entity = log.AddComponent<Project.Framework.Items.ItemEntity>();
        entity.id = "wood";
        entity.power = 1;
        entity.enabled = false;
        var magnet = log.AddComponent<Dravirel.Items.LootMagnet>();
        magnet.speed = 10;
        WorldScene.Set(magnet, "_trigger2D", reach);
        WorldScene.Set(magnet, "_itemEntity", entity);
        WorldScene.Set(magnet, "_spriteRenderer", log.GetComponent<SpriteRenderer>());

        var tree = WorldScene.Obj("Tree");
        tree.tag = "Gathering";
        tree.layer = GatheringLayer;
        tree.transform.position = new Vector3(8, 0, 0);
        tree.AddComponent<SpriteRenderer>().sprite = blank;
        var trunk = tree.AddComponent<BoxCollider2D>();
        trunk.isTrigger = true;
        trunk.size = new Vector2(2, 4);
        var resource = tree.AddComponent<GatheringResource>();
        resource.hitParticle = WorldScene.Prefab(prefabs, "ChopParticle", typeof(ParticleSystem));
        resource.myCameraShakeComponent = camera.AddComponent<CameraShake>();
        resource.maximumLoot = 20;
        resource.loots = new[] { new GatheringResource.LootData { lootObject = log, dropChance = 100, minimum = 20, maximum = 21 } };
        resource.forceTimeRange = new GatheringResource.ForceTimeRange { minimum = 0.1f, maximum = 0.2f };
        resource.impulseForceRange = new GatheringResource.ImpulseForceRange { minimum = 100, maximum = 200 };
        resource.xForceSpread = 50;
        Reactive(prefabs, blank);
    }

    /// <summary>The reactive gathering of the chunk world: a tree further on (tag Gatherable: its GatherArea of wood and
    /// its Gatherable of 30 hp) that the hero's GatherController hits for 10 on Interaction while its GatherInteractor's
    /// check touches it, showing the wood balloon; felled, its LootThrower throws its three logs, each a SimpleLootMagnet
    /// that puts wood into the inventory through its manipulator. The hit and fall reach the other players through the
    /// gathering events' views.</summary>
    static void Reactive(GameObject prefabs, Sprite blank)
    {
        var events = WorldScene.Obj("GatheringEvents");
        events.tag = "GatheringEvents";
        events.AddComponent<Photon.Pun.PhotonView>();
        events.AddComponent<Dravirel.ReactiveGathering.Network.GatheringHitEmitter>();
        events.AddComponent<Dravirel.ReactiveGathering.Network.GatheringDestructionEmmiter>();
        var balloons = WorldScene.Obj("GatherBallons");
        balloons.tag = "GatherBallonsProvider";
        var provider = balloons.AddComponent<Dravirel.ReactiveGathering.GatherBallonsProvider>();
        provider.wood = Balloon("Wood", balloons);
        provider.ore = Balloon("Ore", balloons);
        var index = WorldScene.Obj("ItemIndex");
        index.tag = "ItemIndex";
        index.AddComponent<Dravirel.Items.ItemIndex>();
        var repositories = WorldScene.Obj("ItemRepositories");
        repositories.tag = "ItemRepositoryProvider";
        repositories.AddComponent<Project.Framework.Items.ItemRepositoryProvider>();
        var dispatcher = WorldScene.Obj("LootDispatcher");
        dispatcher.tag = "LootDispatcher";
        dispatcher.AddComponent<Dravirel.Loot.LootDispatcher>();

        var wood = ScriptableObject.CreateInstance<Dravirel.Scriptable.Item>();
        wood.name = "Wood";
        wood.type = Dravirel.Item.ItemType.Reagents;
        wood.stackable = true;
        wood.lootThrowValues.x = new Dravirel.Scriptable.MinMaxRange { min = -20, max = 20 };
        wood.lootThrowValues.y = new Dravirel.Scriptable.MinMaxRange { min = 20, max = 40 };
        wood.lootPrefab = WorldScene.Prefab(prefabs, "WoodDrop", typeof(Rigidbody2D), typeof(SpriteRenderer));
        wood.lootPrefab.GetComponent<SpriteRenderer>().sprite = blank;
        var body = wood.lootPrefab.GetComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.drag = 5;
        var reach = wood.lootPrefab.AddComponent<CircleCollider2D>();
        reach.isTrigger = true;
        reach.radius = 2.5f;
        var magnet = wood.lootPrefab.AddComponent<Dravirel.Items.SimpleLootMagnet>();
        magnet.speed = 10;
        WorldScene.Set(magnet, "_trigger2D", reach);
        // The item repository the index reads through its provider holds the wood.
        var repository = repositories.AddComponent<Dravirel.Items.ItemRepository>();
        repository.items.Add(wood);
        repositories.GetComponent<Project.Framework.Items.ItemRepositoryProvider>().repositories.Add(repository);

        var tree = WorldScene.Obj("ReactiveTree");
        tree.tag = "Gatherable";
        tree.transform.position = new Vector3(24, 0, 0);
        var trunk = tree.AddComponent<BoxCollider2D>();
        trunk.isTrigger = true;
        trunk.size = new Vector2(2, 4);
        tree.AddComponent<Dravirel.World.Entities.ChunkEntityIdentity>();
        tree.AddComponent<Dravirel.ReactiveGathering.GatherArea>().gatherType = Dravirel.ReactiveGathering.GatherType.wood;
        tree.AddComponent<Dravirel.ReactiveGathering.Gatherable>().hp = 30;
        var loot = tree.AddComponent<Dravirel.Loot.Loot>();
        loot.items.Add(new Dravirel.Items.ItemCollection(3, wood));
        tree.AddComponent<Dravirel.Loot.LootThrower>().loot = loot;
        ChunkGatheringFX.Build(tree);
    }

    static Dravirel.ReactiveGathering.GatherBallon Balloon(string name, GameObject parent)
    {
        var balloon = WorldScene.Obj(name, parent).AddComponent<Dravirel.ReactiveGathering.GatherBallon>();
        balloon.offset = new Vector3(0, 2, 0);
        balloon.gameObject.SetActive(false);
        return balloon;
    }
}
