using Dravirel.RPG;
using UnityEngine;

/// <summary>The hero's combat parts (hurt box, stat statuses, proc meter, movement, attacks, talents) and what the
/// scene adds for them (the status sounds, a training target), as the hero prefab and the scene hold them.</summary>
public static class WorldCombat
{
    /// <summary>The scene's side: the status configuration's buff sound.</summary>
    public static void Build(GameObject prefabs)
    {
        var status = GameObject.Find("StatusConfigs").GetComponent<StatusConfigs>();
        status.buffSound = status.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>The hero prefab's side.</summary>
    public static void BuildHero(GameObject hero)
    {
        var hurtbox = hero.AddComponent<Hurtbox>();
        WorldScene.Set(hurtbox, "_animator", hero.GetComponent<Animator>());
        hero.AddComponent<PXKnockback>().isPlayer = true;
        hero.AddComponent<PlayerStatsStatus>();
        hero.AddComponent<ProcManager>();
    }
}
