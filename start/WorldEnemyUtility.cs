using Dravirel.AI;
using Dravirel.DefinitiveCombat;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.UtilityAI;
using UnityEngine;

/// <summary>The utility AI kinds that shoot or summon (Assets/Data/enemies.tsv, column "brain"): the ground and fly
/// rangers shoot through their skill's launcher; the summoner's skill calls its summon controller, which brings the
/// flying minion kind (it follows its summoner, hunts the hero, and expires after a while); and the flying behaviour
/// tree kind. Each keeps the unit, the
/// vision and the animator's attack of the other utility kinds. The chunk world hero's summon is a minion of that kind.</summary>
public static class WorldEnemyUtility
{
    /// <summary>Adds the kind's AI when it is one of these; answers whether it was.</summary>
    public static bool Brain(GameObject go, string kind, EnemyStats stats)
    {
        var prefabs = go.transform.parent.gameObject;
        AnimationCurve curve = WorldEnemyKinds.Identity;
        switch (kind)
        {
            case "GroundRangedUtility":
                Ranged(go, stats, prefabs);
                go.AddComponent<TordeVel.Movement.Scapegoat>();
                var gunner = go.AddComponent<GroundRangedUtilityAI>();
                gunner.skill = go.GetComponent<MobSkill>();
                gunner.attackCurve = gunner.rushCurve = gunner.fleeCurve = gunner.wanderingCurve = gunner.chasingCurve = gunner.keepDistanceCurve = curve;
                return true;
            case "FlyRangedUtility":
                Ranged(go, stats, prefabs);
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                var eye = go.AddComponent<FlyRangedUtilityAI>();
                eye.skill = go.GetComponent<MobSkill>();
                eye.attackCurve = eye.rushCurve = eye.fleeCurve = eye.wanderingCurve = eye.chasingCurve = eye.keepDistanceCurve = curve;
                return true;
            case "GroundSummonerUtility":
                WorldEnemyKinds.Unit(go);
                WorldEnemyKinds.Attacks(go, stats, "Attack", false);
                go.AddComponent<TordeVel.Movement.Scapegoat>();
                var summons = go.AddComponent<SummonController>();
                var point = WorldScene.Obj("SummonPoint", go).transform;
                point.localPosition = new Vector3(1.5f, 1f, 0);
                summons.spawnPoints = new System.Collections.Generic.List<Transform> { point };
                summons.minions = new System.Collections.Generic.List<GameObject> { prefabs.transform.Find("Spirit").gameObject };
                summons.maxMinions = 2;
                var skill = WorldEnemyKinds.Skill(go, "Attack");
                (skill.isSummon, skill.summonController, skill.summonDelay, skill.cooldown) = (true, summons, 0.3f, 4f);
                var cultist = go.AddComponent<GroundSummonerUtilityAI>();
                (cultist.skill, cultist.summonController) = (skill, summons);
                cultist.attackCurve = cultist.rushCurve = cultist.fleeCurve = cultist.wanderingCurve = cultist.chasingCurve = curve;
                return true;
            case "SummonFlyMeleeUtility":
                WorldEnemyKinds.Unit(go);
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                var spirit = go.AddComponent<SummonFlyMeleeUtilityAI>();
                spirit.skill = WorldEnemyKinds.Skill(go, "Attack");
                spirit.attackCurve = spirit.rushCurve = spirit.fleeCurve = spirit.wanderingCurve = spirit.chasingCurve = curve;
                WorldEnemyKinds.Attacks(go, stats, "Attack");
                go.AddComponent<Dravirel.Utils.SummonExpirer>();
                return true;
            case "FlyBehaviorTree":
                // The flying behaviour tree: it turns to the hero and flies at him, else wanders the air.
                WorldEnemyKinds.Unit(go);
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                var tree = WorldEnemyKinds.Tree(go, WorldEnemyKinds.Skill(go, "Attack"), "FlipSprite", "FlyChasing");
                ((BehaviorDesigner.Runtime.Tasks.Selector)tree.RootTask).Children.Add(WorldEnemyKinds.Task("FlyWandering"));
                WorldEnemyKinds.Attacks(go, stats, "Attack");
                return true;
            default:
                return false;
        }
    }

    /// <summary>The chunk world hero's summon (its GodSpawner, on Z): the flying minion kind, which looks for the mobs and
    /// strikes them (its attack clip's box, whose hitter deals through its unit's damager); spawned beside him, its stats
    /// grown by his magic attack, it follows the point over his shoulder while it sees none.</summary>
    public static void Summon(Dravirel.Game.MistsOfNoyah game, GameObject hero, GameObject prefabs)
    {
        var spirit = WorldScene.Prefab(prefabs, "Spirit", typeof(Mirror.NetworkIdentity), typeof(Rigidbody2D), typeof(Animator));
        spirit.GetComponent<Rigidbody2D>().gravityScale = 0f;
        WorldEnemyKinds.Unit(spirit).GetComponent<VisionService>().whatIsTarget = 1 << ChunkCombat.MobLayer;
        spirit.GetComponent<Unit>().physicAttack = 50;
        var ai = spirit.AddComponent<SummonFlyMeleeUtilityAI>();
        ai.skill = WorldEnemyKinds.Skill(spirit, "Attack");
        ai.attackCurve = ai.rushCurve = ai.fleeCurve = ai.wanderingCurve = ai.chasingCurve = WorldEnemyKinds.Identity;
        WorldEnemyKinds.Attacks(spirit, null, "Attack", false);
        var clips = spirit.GetComponent<Animator>().runtimeAnimatorController;
        clips.AddEvent("Attack", 0.4f, nameof(MobAttackClips.BoxOn), "AttackBox");
        clips.AddEvent("Attack", 0.9f, nameof(MobAttackClips.BoxOff), "AttackBox");
        var box = WorldScene.Obj("AttackBox", spirit);
        box.transform.localPosition = new Vector3(-1.5f, 0, 0);
        var blade = box.AddComponent<BoxCollider2D>();
        (blade.isTrigger, blade.size, blade.enabled) = (true, new Vector2(3f, 1.5f), false);
        var damager = box.AddComponent<NetworkDamager>();
        damager.unit = spirit.GetComponent<Unit>();
        var hitter = box.AddComponent<NetworkSimpleHitter>();
        (hitter.identity, hitter.isServer, hitter.networkDamager) = (spirit.GetComponent<Mirror.NetworkIdentity>(), true, damager);
        (hitter.whatIsEnemy, hitter.skill) = (1 << ChunkCombat.MobLayer, game.skillDatabase.skills.Find(s => s.ID == "slash"));
        spirit.AddComponent<Dravirel.Utils.SummonExpirer>();
        hero.GetComponent<Unit>().magicAttack = 20;
        var god = hero.AddComponent<Dravirel.Experimental.GodSpawner>();
        (god.enemy, god.isSummon) = (spirit, true);
        god.spawnPoint = WorldScene.Obj("SummonPoint", hero).transform;
        god.spawnPoint.localPosition = new Vector3(-1f, 1f, 0);
        god.summonFollowPoint = WorldScene.Obj("SummonFollowPoint", hero);
        god.summonFollowPoint.transform.localPosition = new Vector3(-1f, 1.5f, 0);
    }

    /// <summary>The unit, the animator's attack and a shooting skill: its launcher fires a bolt from in front of the
    /// enemy at the hero's place, the bolt's hitter aimed at the heroes' layer and its damager hurting them.</summary>
    static void Ranged(GameObject go, EnemyStats stats, GameObject prefabs)
    {
        WorldEnemyKinds.Unit(go).GetComponent<VisionService>().maxAttackRange = 5f;
        WorldEnemyKinds.Attacks(go, stats, "Attack", false);
        var bolt = WorldScene.Prefab(prefabs, go.name + "Shot", typeof(Rigidbody2D));
        bolt.GetComponent<Rigidbody2D>().gravityScale = 0f;
        var box = bolt.AddComponent<BoxCollider2D>();
        (box.isTrigger, box.size) = (true, new Vector2(0.5f, 0.5f));
        var hurt = bolt.AddComponent<HurtDamager>();
        (hurt._stats, hurt.hurtsOnlyAllies, hurt.hurtsOnlyMobs) = (stats, false, true);
        var damager = bolt.AddComponent<NetworkDamager>();
        damager.isProjectile = true;
        var hitter = bolt.AddComponent<NetworkProjectileHitter>();
        (hitter.networkDamager, hitter.whatIsEnemy) = (damager, 1 << WorldEnemies.PlayerLayer);
        bolt.AddComponent<Dravirel.Physics.SpeedKeeper>();
        bolt.AddComponent<Dravirel.Combat.AutoDestructible>().time = 3;
        bolt.GetComponent<Dravirel.Combat.AutoDestructible>().projectileHitter = hitter;

        var launcher = go.AddComponent<Launcher>();
        launcher.launchPoint = WorldScene.Obj("LaunchPoint", go).transform;
        launcher.launchPoint.localPosition = new Vector3(-1f, 0, 0);
        launcher.velocity = new Vector2(600, 600);
        launcher.prefab = bolt;
        var skill = WorldEnemyKinds.Skill(go, "Attack");
        (skill.isProjectile, skill.launcher, skill.delay) = (true, launcher, 0.3f);
    }
}
