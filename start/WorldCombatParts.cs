using System.Linq;
using Dravirel.Data;
using UnityEngine;

/// <summary>The world scene's combat effects that no other builder places: the buff effect player (a heal's particle
/// and sound on the hero, the health potion's heal giving them) and the hero's hit voice, which a shell's blow silences.</summary>
public static class WorldCombatParts
{
    public static void Build(GameObject prefabs, GameObject hero)
    {
        var fxer = WorldScene.Obj("BuffFXer").AddComponent<BuffFXer>();
        fxer.audio = fxer.gameObject.AddComponent<AudioSource>();
        var heal = Object.FindObjectOfType<Dravirel.Game.MistsOfNoyah>().itemDatabase.items.First(i => i.ID == "health_potion").buffs.OfType<BHeal>().First();
        heal.particle = WorldScene.Prefab(prefabs, "HealFX", typeof(ParticleSystem));
        heal.sfx = AudioClip.Create("Heal", 44100, 1, 44100, false);

        var voice = WorldScene.Obj("VoiceHit", hero);
        voice.AddComponent<AudioSource>().volume = 0.8f;
        voice.AddComponent<VoiceHitDisabler>();
    }
}
