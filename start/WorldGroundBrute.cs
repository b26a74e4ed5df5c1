using TordeVel.AI.Behaviours;
using UnityEngine;

/// <summary>The server's ground melee enemy (TordeVel's): it wanders, and once its targeter finds the hero it runs at him and
/// strikes with its attack box when near (the animator's Attack); hit, it flinches; dead, its unit's despawner removes it.</summary>
public static class WorldGroundBrute
{
    public static bool Brain(GameObject go, string kind, Dravirel.RPG.Enemies.EnemyStats stats)
    {
        if (kind != "GroundBehaviour") return false;
        var unit = WorldEnemyKinds.Unit(go);
        WorldEnemyKinds.Attacks(go, stats, "Attack");
        var melee = go.AddComponent<GroundMelee>();
        (melee.speed, melee.animatorParameter, melee.idealDistance) = (new Vector2(unit.moveSpeed, 0), "Attack", 2f);
        WorldEnemyTreeAndFlyKinds.Targeter(go).OnTargetDetected.AddListener(melee.DetectTarget);
        return true;
    }
}
