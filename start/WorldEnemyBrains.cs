using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using Dravirel.TALSAREL;
using Dravirel.TALSAREL.Brains;
using UnityEngine;

/// <summary>The TALSAREL kinds that shoot, cast, bomb or summon (Assets/Data/enemies.tsv, column "brain"). Each brain
/// brings its own states by its RequireComponent (PXState's kinds: Idle, Ground_Wandering, Ground_Chasing, Ground_Jump,
/// Ground_Escape, Fighter_Attacking, Fly_Wandering, Fly_Chasing, Fly_Attacking, DamageState); the scene gives it the
/// sensors, the projectile or cast prefab and the timings its inspector holds.</summary>
public static class WorldEnemyBrains
{
    public static AIBrain Brain(GameObject go, string kind, EnemyStats stats)
    {
        var prefabs = go.transform.parent.gameObject;
        // The animator's attack and damage states (their shots and casts are spawned by the brains, no attack box).
        if (kind != "FlyBomber") WorldEnemyKinds.Attacks(go, stats, "Attack", false);
        switch (kind)
        {
            case "Ranged":
                var archer = go.AddComponent<AIRanged>();
                archer.attackSensor = WorldEnemies.Sensor(go, "AttackSensor", 2.5f);
                archer.runSensor = WorldEnemies.Sensor(go, "RunSensor", 1f);
                archer.projectile = Projectile(prefabs, go.name + "Arrow");
                return archer;
            case "FlyRanged":
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                var wisp = go.AddComponent<AIFlyRanged>();
                (wisp.attackSensor, wisp.flyHeight) = (WorldEnemies.Sensor(go, "AttackSensor", 1f), 0f);
                wisp.projectile = Projectile(prefabs, go.name + "Bolt");
                return wisp;
            case "Mage":
                var mage = go.AddComponent<AIMage>();
                mage.attackSensor = WorldEnemies.Sensor(go, "AttackSensor", 3f);
                mage.cast = Cast(prefabs, go.name + "Cast");
                mage.timeWalkingOnIdle = mage.timeStoppedOnIdle = 2f;
                (mage.timeCooldown, mage.timeDelayToCast, mage.timeCasting) = (0.5f, 0.3f, 1f);
                return mage;
            case "FlyBomber":
                // An enemy bomber that is no self-destroying bomb: it flies at the hero and its body hurts him.
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                var bomber = go.AddComponent<AIFlyBomber>();
                bomber.flyHeight = 0f;
                return bomber;
            case "Summoner":
                var summoner = go.AddComponent<AISummoner>();
                summoner.timeWalkingOnIdle = summoner.timeStoppedOnIdle = 2f;
                (summoner.timeToSummonAttack, summoner.attackDelayToSummon) = (3f, 0.3f);
                (summoner.summonsPerTick, summoner.summonsLimit, summoner.summonId) = (1, 1, "slime");
                summoner.summonSpawnPosition = WorldScene.Obj("SummonPoint", go).transform;
                summoner.summonSpawnPosition.localPosition = new Vector3(1.5f, 0.5f, 0);
                summoner.attackSensor = WorldEnemies.Sensor(go, "AttackSensor", 3f);
                return summoner;
            default:
                throw new System.IO.InvalidDataException("No brain " + kind);
        }
    }

    /// <summary>A shot that flies and hurts the heroes it meets (not its shooter).</summary>
    static GameObject Projectile(GameObject prefabs, string name)
    {
        var go = WorldBossVeromus.Projectile(prefabs, name);
        go.GetComponent<HurtDamager>().hurtsOnlyMobs = true;
        return go;
    }

    /// <summary>The mage's area: a box that hurts the heroes in it a moment after it is cast, and the impact played on them.</summary>
    static GameObject Cast(GameObject prefabs, string name)
    {
        var go = WorldScene.Prefab(prefabs, name);
        var box = go.AddComponent<BoxCollider2D>();
        (box.isTrigger, box.size) = (true, new Vector2(3f, 2f));
        var damager = go.AddComponent<HurtDamager>();
        (damager.hurtsOnlyAllies, damager.hurtsOnlyMobs) = (false, true);
        var aoe = go.AddComponent<MobAOE>();
        (aoe.delay, aoe.hitboxTimeActive, aoe.timeActive) = (0.5f, 1f, 1.5f);
        aoe.AOEHit = WorldScene.Prefab(prefabs, name + "Hit", typeof(Dravirel.RPG.Misc.ImpactFX));
        return go;
    }
}
