using UnityEngine;

/// <summary>
/// A tree near the chunk world's start that the hero fells with its HeroInteractionController (E inside the tree's
/// trigger, on the gathering layer): a GatheringResource whose hits shake the main camera and play the chop particle,
/// and which, felled, throws its wood; each log is a loot magnet (Dravirel.Items.LootMagnet) that, once collectable,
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
    }
}
