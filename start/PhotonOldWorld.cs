using Noyah.Old.World;
using UnityEngine;

/// <summary>The jump test level's older world and sky: its biome generator, which lays the rooms of its test pattern
/// (StreamingAssets/Biomes/Lorem/01.json) one by one, 62 apart, below the level under a copy of its confiner; the day
/// clock of that era (TimeManager) and the sky that moves the sun and the moon around the camera by its hour.</summary>
public static class PhotonOldWorld
{
    public static void Build()
    {
        var prefabs = new GameObject("(OldWorldPrefabs)");
        prefabs.SetActive(false);
        var world = new GameObject("BiomeGenerator");
        var generator = world.AddComponent<BiomeGenerator>();
        generator.confiner = WorldScene.Prefab(prefabs, "BiomeConfiner", typeof(Rigidbody2D), typeof(CompositeCollider2D));
        generator.confiner.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        foreach (var field in new[] { "passage", "pipe", "surfacePassage", "surfaceUndergroundPassage", "LRightTop", "LRightBottom", "LLeftBottom", "InverseT" })
        {
            var room = WorldScene.Prefab(prefabs, field);
            var ground = WorldScene.Obj("Ground", room);
            ground.transform.localPosition = new Vector3(31, -61, 0);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(62, 2);
            typeof(BiomeGenerator).GetField(field).SetValue(generator, room);
        }

        var clock = new GameObject("TimeManager").AddComponent<TimeManager>();
        clock.minutesInDay = 24;
        var camera = new GameObject("SkyCamera").AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 10;
        var sky = camera.gameObject.AddComponent<GameSky>();
        (sky.camera, sky.timeManager, sky.animator, sky.height) = (camera, clock, camera.gameObject.AddComponent<Animator>(), 0.8f);
        sky.sun = WorldScene.Obj("Sun", camera.gameObject);
        sky.moon = WorldScene.Obj("Moon", camera.gameObject);
    }
}
