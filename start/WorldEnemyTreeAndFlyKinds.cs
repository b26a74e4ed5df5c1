using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.SharedVariables;
using Dravirel.AI;
using Dravirel.AI.Sensors;
using Dravirel.RPG.Enemies;
using Dravirel.TALSAREL;
using TordeVel.AI;
using UnityEngine;

/// <summary>More enemy kinds (Assets/Data/enemies.tsv, column "brain"): the behaviour-tree minotaur, which senses the
/// hero itself, rushes and follows him, strikes and backs off, and flinches when knocked back; the behaviour-tree
/// harpy, which rushes at him in the air; the flying moth (TordeVel's Fly, led by its targeter); the phantom
/// (FlyGhostApprox, led by its radius targeter), which closes in and hovers by him; Ninn's water elemental (AISummon
/// with its SummonManager). The TALSAREL brains already
/// placed bring their own states by RequireComponent, with their defaults: the boar's AICharger Charger_Charging and
/// Charger_Chasing, the turtle's AITurtle Turtle_Hiding, the hawk's AIFlyFighter Fly_Dashing, the slime's AISlime
/// SlimeJump.</summary>
public static class WorldEnemyTreeAndFlyKinds
{
    /// <summary>Adds the kind's AI when it is one of these; answers whether it was (and the TALSAREL brain, if any).</summary>
    public static bool Brain(GameObject go, string kind, EnemyStats stats, out AIBrain brain)
    {
        brain = null;
        switch (kind)
        {
            case "RushBehaviorTree":
                Minotaur(go, stats);
                return true;
            case "FlyRushBehaviorTree":
                WorldEnemyKinds.Unit(go);
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                var tree = WorldEnemyKinds.Tree(go, WorldEnemyKinds.Skill(go, "Attack"), "FlipSprite", "FlyRush");
                ((Selector)tree.RootTask).Children.Add(WorldEnemyKinds.Task("FlyWandering"));
                WorldEnemyKinds.Attacks(go, stats, "Attack");
                return true;
            case "FlyBehaviour":
                // It flies at the hero once its targeter finds him; its body box hurts him.
                WorldEnemyKinds.Unit(go);
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                WorldEnemyKinds.Attacks(go, stats, "Attack", false);
                var fly = go.AddComponent<TordeVel.AI.Behaviours.Fly>();
                Targeter(go).OnTargetDetected.AddListener(fly.DetectTarget);
                return true;
            case "FlyGhostApprox":
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                WorldEnemyKinds.Attacks(go, stats, "Attack", false);
                var ghost = go.AddComponent<FlyGhostApprox>();
                WorldScene.Set(ghost, "_distanceToGiveUpAggro", 20f);
                var targeter = go.AddComponent<RadiusTargeter>();
                (targeter.radius, targeter.whatIsTarget) = (10f, 1 << WorldEnemies.PlayerLayer);
                targeter.OnDetectTarget = new OnTargetFinded();
                targeter.OnDetectTarget.AddListener(ghost.TransitToAttack);
                return true;
            case "Summon":
                brain = Summon(go, stats);
                return true;
            default:
                return WorldGroundBrute.Brain(go, kind, stats);
        }
    }

    /// <summary>Ninn's water elemental ("waterSummon", that her talent spawns by name and sends to follow her; its AISummon
    /// brings Summon_Following, which keeps it by her side): it chases the enemies its sight finds and strikes them with
    /// its main hit box, which hurts only mobs; its taunt draws the enemies near it onto itself (the mobs' sensors allow
    /// its tag). Its sensors find the bodies of the mobs, not itself.</summary>
    static AIBrain Summon(GameObject go, EnemyStats stats)
    {
        (go.layer, go.tag) = (SummonLayer, "NinnSummon");
        go.GetComponent<Rigidbody2D>().gravityScale = 0f;
        WorldEnemyKinds.Attacks(go, stats, "Attack");
        var summon = go.AddComponent<Dravirel.TALSAREL.Brains.AISummon>();
        (summon.maxFollowingDistance, summon.timeToNextAttack) = (15f, 1f);
        summon.attackSensor = MobSensor(go, "AttackSensor", 1.5f);
        summon.tauntSensor = MobSensor(go, "TauntSensor", 8f);
        summon.tauntParticle = WorldScene.Obj("Taunt", go).AddComponent<ParticleSystem>();
        summon.rageFeedback = WorldScene.Obj("RageFeedback", go).AddComponent<MoreMountains.Feedbacks.MMFeedbacks>();
        summon.maxFeedback = WorldScene.Obj("MaxFeedback", go).AddComponent<MoreMountains.Feedbacks.MMFeedbacks>();
        var manager = go.AddComponent<SummonManager>();
        // Its splash, on its own layer (the mobs' layer ignores itself), reaches as far below it as in front.
        go.transform.Find("AttackBox").gameObject.layer = SummonLayer;
        go.transform.Find("AttackBox").GetComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
        manager.mainHitbox = go.transform.Find("AttackBox").GetComponent<Dravirel.RPG.HurtDamager>();
        manager.mainHitbox.hurtsOnlyAllies = true;
        manager.healParticle = WorldScene.Obj("Heal", go);
        manager.healParticle.SetActive(false);
        return summon;
    }

    /// <summary>A sensor of the summon that finds the mobs' bodies (each body once, not its boxes), itself left out.</summary>
    static SensorToolkit.RangeSensor2D MobSensor(GameObject go, string name, float range)
    {
        var sensor = WorldScene.Obj(name, go).AddComponent<SensorToolkit.RangeSensor2D>();
        (sensor.SensorRange, sensor.DetectsOnLayers, sensor.DetectionMode) = (range, 1 << WorldEnemies.EnemyLayer, SensorToolkit.SensorMode.RigidBodies);
        sensor.IgnoreList.Add(go);
        return sensor;
    }

    /// <summary>The summon's sight and body box as its prefab holds them: it sees the mobs; its body hurts only them.</summary>
    public static void Build()
    {
        LayerMask.SetLayerName(SummonLayer, "Summon");
        var summon = Object.FindObjectOfType<Dravirel.Helpers.GodSpawner>().spawnerItems.Find(s => s.name == "waterSummon").prefab;
        var vision = (SensorToolkit.RangeSensor2D)summon.GetComponent<AIBrain>().vision;
        (vision.EnableTagFilter, vision.DetectsOnLayers, vision.DetectionMode) = (false, 1 << WorldEnemies.EnemyLayer, SensorToolkit.SensorMode.RigidBodies);
        vision.IgnoreList.Add(summon);
        summon.transform.Find("BodyBox").gameObject.layer = SummonLayer;
        summon.transform.Find("BodyBox").GetComponent<Dravirel.RPG.HurtDamager>().hurtsOnlyAllies = true;
    }

    const int SummonLayer = 11;

    /// <summary>The wolf's default behaviour as its prefab holds it: an alternator that idles, then wanders, a few
    /// seconds each.</summary>
    public static TordeVel.AI.Behaviours.IBehaviour Roaming(GameObject go, TordeVel.AI.Behaviours.Idle idle)
    {
        var wander = go.AddComponent<TordeVel.AI.Behaviours.Wandering>();
        (wander.speedRange, wander.animatorParameter) = (new Vector2(100, 150), "Speed");
        var alternator = go.AddComponent<BehaviourAlternator>();
        alternator.behaviours = new System.Collections.Generic.List<TordeVel.AI.Behaviours.IBehaviour> { idle, wander };
        alternator.time = 3f;
        return alternator;
    }

    internal static Targeter Targeter(GameObject go)
    {
        var targeter = go.AddComponent<Targeter>();
        (targeter.radius, targeter.autoSetOrigin, targeter.whatIsTarget) = (12f, true, 1 << WorldEnemies.PlayerLayer);
        targeter.OnTargetDetected = new TordeVel.AI.UnityEvents.TargetEnterEvent();
        return targeter;
    }

    /// <summary>The minotaur's tree: beside its own target search (which keeps the target fresh while the hero is in
    /// range), it flinches while knocked back; wanders when the hero is out of sight; strikes when near and backs off;
    /// else raises its aggro mark, rushes at him and follows him, its scapegoat jumping it over what blocks it.</summary>
    static void Minotaur(GameObject go, EnemyStats stats)
    {
        var unit = WorldEnemyKinds.Unit(go);
        var mark = WorldScene.Obj("AggroMark", go);
        mark.transform.localPosition = new Vector3(0, 1.5f, 0);
        mark.AddComponent<SpriteRenderer>();
        mark.SetActive(false);
        unit.OnMobAggro = new UnitEventFX();
        unit.OnMobAggro.AddListener(mark.SetActive);
        go.AddComponent<TordeVel.Movement.Scapegoat>();
        var skill = WorldEnemyKinds.Skill(go, "Attack");
        WorldEnemyKinds.Attacks(go, stats, "Attack");

        var tree = go.AddComponent<BehaviorTree>();
        tree.RestartWhenComplete = true;
        tree.SetVariable("Owner", new SharedGameObject { PropertyMapping = "Transform/gameObject" });
        tree.SetVariable("Target", new SharedTransform());
        tree.SetVariable("StoreTargetObject", new SharedGameObject());
        tree.SetVariable("Radius", new SharedFloat { Value = 12f });
        tree.SetVariable("LayerMask", new SharedLayerMask { Value = 1 << WorldEnemies.PlayerLayer });
        tree.SetVariable("SightRadius", new SharedFloat { Value = 12f });
        tree.SetVariable("FacingLeft", new SharedBool { Value = true });
        tree.SetVariable("MobSkill", new SharedObject { Value = skill });
        tree.SetVariable("MaxIdealDistance", new SharedFloat { Value = 2.5f });
        tree.SetVariable("DistanceToStop", new SharedFloat { Value = 2f });
        tree.SetVariable("DistanceToKeep", new SharedFloat { Value = 3f });
        tree.SetVariable("TimeTakingDamage", new SharedFloat { Value = 0.4f });
        tree.SetVariable("Knockbacking", new SharedBool { PropertyMapping = "PXKnockback/knockbacking" });

        var find = WorldEnemyKinds.Task("FindTarget");
        Rename(find, "originGameObject", "Owner");
        Rename(find, "storeTargetTransform", "Target");
        var flinch = new CompareSharedBool { variable = new SharedBool { Name = "Knockbacking" }, compareTo = true };
        tree.RootTask = new ParallelSelector { Children = { find, new Selector { Children = {
            Sequence(flinch, "TurnOffScapegoat", "TakingDamage"),
            Sequence("IsTargetNotReachble", "TurnOffScapegoat", "Wandering"),
            Sequence("IsTargetNear", "TurnOffScapegoat", "Stop", "CastSkill", "KeepDistance"),
            Sequence("SendUnitAggroEvent", "TurnOnScapegoat", "Rush", "FollowTarget"),
        } } } };
    }

    static Sequence Sequence(params object[] tasks)
    {
        var sequence = new Sequence();
        foreach (var task in tasks) sequence.Children.Add(task as Task ?? WorldEnemyKinds.Task((string)task));
        return sequence;
    }

    /// <summary>Points a task's shared field at another variable of the tree than the one of its own name.</summary>
    static void Rename(Task task, string field, string variable)
        => ((SharedVariable)task.GetType().GetField(field).GetValue(task)).Name = variable;
}
