using Dravirel.CorgiEngine;
using Dravirel.RPG;
using MoreMountains.CorgiEngine;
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

        // Each room's floor: a wide platform under its spawn point, that the hero stands and runs on.
        foreach (var room in prefabs.GetComponentsInChildren<Dravirel.Rooms.RoomData>(true))
        {
            var ground = WorldScene.Obj("Ground", room.gameObject);
            ground.transform.localPosition = room.spawnPoints[0].transform.localPosition + new Vector3(0, -1f, 0);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(200f, 1f);
        }
    }

    /// <summary>The hero prefab's side.</summary>
    public static void BuildHero(GameObject hero)
    {
        var hurtbox = hero.AddComponent<Hurtbox>();
        WorldScene.Set(hurtbox, "_animator", hero.GetComponent<Animator>());
        hero.AddComponent<PXKnockback>().isPlayer = true;
        hero.AddComponent<PlayerStatsStatus>();
        hero.AddComponent<ProcManager>();

        // Movement: Corgi's walk, jump (double jump) and crouch, and the game's own dash.
        hero.AddComponent<CharacterHorizontalMovement>();
        hero.AddComponent<CharacterJump>();
        hero.AddComponent<CharacterCrouch>();
        hero.AddComponent<PXCharacterDash>();
    }
}
