using Dravirel.ReactiveGathering;
using UnityEngine;

/// <summary>
/// The reactive tree's effects, wired as the inspector wires its Gatherable's events: a hit (onHit) plays its GatheringFX
/// (the chip particle, a child of the tree) and its GatheringSound (one of its chop clips at random); the fall
/// (onDestructed) plays its GatheringDestructionFX, a copy of the fall particle at the tree that ends after its time.
/// </summary>
public static class ChunkGatheringFX
{
    public static void Build(GameObject tree)
    {
        var gatherable = tree.GetComponent<Gatherable>();
        var hit = tree.AddComponent<GatheringFX>();
        hit.particleObject = WorldScene.Obj("HitParticle", tree);
        hit.particleObject.AddComponent<ParticleSystem>();
        hit.particleObject.SetActive(false);
        gatherable.onHit.AddListener(_ => hit.PlayFX());

        // GatheringSound is internal to the game's assembly: the inspector's persistent call, by name.
        var sound = tree.AddComponent(System.Type.GetType("Dravirel.Economy.GatheringSound, Game"));
        var clips = new System.Collections.Generic.List<AudioClip>();
        for (int i = 0; i < 3; i++) clips.Add(AudioClip.Create("chop" + i, 22050, 1, 44100, false));
        WorldScene.Set(sound, "SFX", clips);
        WorldScene.Set(sound, "source", tree.AddComponent<AudioSource>());
        var play = sound.GetType().GetMethod("PlaySound");
        gatherable.onHit.AddListener(_ => play.Invoke(sound, null));

        var fall = tree.AddComponent<GatheringDestructionFX>();
        fall.particleObject = WorldScene.Obj("FallParticle", tree);
        fall.particleObject.AddComponent<ParticleSystem>();
        fall.particleObject.SetActive(false);
        fall.timeToDestroy = 2;
        gatherable.onDestructed.AddListener(_ => fall.PlayFX());
    }
}
