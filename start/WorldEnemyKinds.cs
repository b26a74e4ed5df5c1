using System.IO;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Dravirel.AI;
using Dravirel.SMAI;
using Dravirel.SMAI.AIs;
using Noyah.AI;
using TordeVel.AI;
using TordeVel.AI.Behaviours;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Misc;
using Dravirel.UI.RPG;
using Dravirel.TALSAREL;
using Dravirel.TALSAREL.Brains;
using Dravirel.UtilityAI;
using UnityEngine;

/// <summary>The enemy kinds of each AI family the code holds, put on the mob prefabs of Assets/Data/enemies.tsv by
/// their "brain" column: the TALSAREL brains with their states and sensors; the other families (utility AI, behaviour
/// trees, state machines) with the parts their code reads. Each kind keeps the common enemy body of WorldEnemies.Mob
/// (health, rewards, hurt box, body box).</summary>
public static class WorldEnemyKinds
{
    /// <summary>The enemies' interface: the floating health bar each mob shows when hit and the
    /// effect played where a mob dies.</summary>
    public static void Interface(GameObject prefabs)
    {
        var config = Object.FindObjectOfType<CombatUIConfig>();
        var bar = WorldScene.Prefab(prefabs, "MobHPBar");
        var floating = bar.AddComponent<FloatingHealthBar>();
        floating.mainBar = Image(bar, "Main");
        floating.bgBar = Image(bar, "Background");
        floating.shellMainBar = Image(bar, "Shell");
        floating.shellBgBar = Image(bar, "ShellBackground");
        floating.levelingText = WorldScene.Obj("Level", bar).AddComponent<TMPro.TextMeshProUGUI>();
        floating.skull = WorldScene.Obj("Skull", bar);
        config.MobHPBar = bar;

        var fx = WorldScene.Prefab(prefabs, "EnemyDeathFX", typeof(ParticleSystem), typeof(AudioSource));
        var death = fx.AddComponent<EnemyDeathFX>();
        death.particle = fx.GetComponent<ParticleSystem>();
        death.sound = fx.GetComponent<AudioSource>();
        Object.FindObjectOfType<Dravirel.RPG.CombatExchange>().deathFx.Add(fx);
    }

    static UnityEngine.UI.Image Image(GameObject parent, string name) => WorldScene.Obj(name, parent).AddComponent<UnityEngine.UI.Image>();

    /// <summary>The health bar above a mob, at its pivot (a boss shows its own bar instead).</summary>
    public static void HealthBar(GameObject go, bool boss)
    {
        var pivot = WorldScene.Obj("HPBarPivot", go);
        pivot.transform.localPosition = new Vector3(0, 1, 0);
        var manager = go.AddComponent<EnemyHealthBarManager>();
        manager.pivot = pivot.transform;
        manager.isBoss = boss;
    }

    /// <summary>Adds the kind's AI; answers the TALSAREL brain (whose vision and ground check the caller sets) or null.</summary>
    public static AIBrain Brain(GameObject go, string kind, EnemyStats stats)
    {
        switch (kind)
        {
            case "Fighter":
                var fighter = go.AddComponent<AIFighter>();
                fighter.attackSensor = WorldEnemies.Sensor(go, "AttackSensor", 2f);
                fighter.timeToNextAttack = 1f;
                Attacks(go, stats, "Attack");
                return fighter;
            case "Charger":
                var charger = go.AddComponent<AICharger>();
                charger.chargingSensor = WorldEnemies.Sensor(go, "ChargingSensor", 10f);
                charger.timeWalkingOnIdle = charger.timeStoppedOnIdle = 2f;
                charger.timeCharging = 0.5f;
                charger.timeStopCharger = 0.5f;
                return charger;
            case "Turtle":
                var turtle = go.AddComponent<AITurtle>();
                turtle.timeWalkingOnIdle = turtle.timeStoppedOnIdle = 2f;
                turtle.timeHiding = 1f;
                turtle.timeExitingShell = 0.5f;
                return turtle;
            case "FlyFighter":
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                var bird = go.AddComponent<AIFlyFighter>();
                bird.attackSensor = WorldEnemies.Sensor(go, "AttackSensor", 4f);
                bird.flyHeight = 1f;
                return bird;
            case "GroundMeleeUtility":
                Unit(go);
                go.AddComponent<TordeVel.Movement.Scapegoat>();
                var melee = go.AddComponent<GroundMeleeUtilityAI>();
                melee.skill = Skill(go, "Attack");
                melee.attackCurve = melee.rushCurve = melee.fleeCurve = melee.wanderingCurve = melee.chasingCurve = Identity;
                Attacks(go, stats, "Attack");
                return null;
            case "FlyMeleeUtility":
                Unit(go);
                go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                var flyer = go.AddComponent<FlyMeleeUtilityAI>();
                flyer.skill = Skill(go, "Attack");
                flyer.attackCurve = flyer.rushCurve = flyer.fleeCurve = flyer.wanderingCurve = flyer.chasingCurve = Identity;
                Attacks(go, stats, "Attack");
                return null;
            case "Slimer":
                Slimer(go);
                return null;
            case "BehaviourMachine":
                Unit(go);
                BehaviourMachine(go);
                Attacks(go, stats, "Attack");
                return null;
            case "GroundMeleeMachine":
                Unit(go);
                go.AddComponent<TordeVel.Movement.Scapegoat>();
                var states = typeof(AIGroundMelee).Assembly;
                go.AddComponent(states.GetType("TordeVel.AI.StateMachine.GroundMelee.Walk"));
                var chase = go.AddComponent(states.GetType("TordeVel.AI.StateMachine.GroundMelee.Chasing"));
                // It stops close enough for its body box to touch the hero.
                chase.GetType().GetField("stopDistance").SetValue(chase, 1);
                Targeter(go);
                go.AddComponent<AIGroundMelee>();
                return null;
            case "NoyahMelee":
                NoyahMelee(go);
                return null;
            case "BehaviorTree":
                Unit(go);
                go.AddComponent<TordeVel.Movement.Scapegoat>();
                Tree(go, Skill(go, "Attack"));
                Attacks(go, stats, "Attack");
                return null;
            default:
                return WorldEnemyUtility.Brain(go, kind, stats) ? null : WorldEnemyTreeAndFlyKinds.Brain(go, kind, stats, out var brain) ? brain : WorldEnemyBrains.Brain(go, kind, stats);
        }
    }

    /// <summary>The slime state machine: idle (random direction) and attack (toward the hero) states, each jumping, with
    /// the sensor that switches between them.</summary>
    static void Slimer(GameObject go)
    {
        var move = go.AddComponent<SlimeMovement>();
        move.jumpDistance = 4f;
        move.jumpHeight = 8f;
        move.timeToNextJump = 0.4f;
        var random = go.AddComponent<SlimerRandomDirection>();
        var toward = go.AddComponent<SlimerTargetingPlayer>();
        toward.enabled = false;
        var slimer = go.AddComponent<Slimer>();
        slimer.currentState = SlimerState();
        slimer.idle = SlimerState(random, move);
        slimer.attack = SlimerState(toward, move);
        slimer.playerSensor = WorldEnemies.Sensor(go, "PlayerSensor", 12f);
    }

    static Dravirel.SMAI.State SlimerState(params SubState[] subStates) => new Dravirel.SMAI.State
    {
        OnEnter = new UnityEngine.Events.UnityEvent(), OnUpdate = new UnityEngine.Events.UnityEvent(), OnExit = new UnityEngine.Events.UnityEvent(),
        subStates = new List<SubState>(subStates),
    };

    /// <summary>The targeter that looks for the heroes on their layer.</summary>
    static Targeter Targeter(GameObject go)
    {
        var targeter = go.AddComponent<Targeter>();
        targeter.radius = 12f;
        targeter.autoSetOrigin = true;
        targeter.whatIsTarget = 1 << WorldEnemies.PlayerLayer;
        return targeter;
    }

    /// <summary>The behaviour machine and its behaviours, joined as the inspector joins them: the targeter gives the
    /// aggro its target; the aggro sends the machine to chase, to attack in range, or back to idle.</summary>
    static void BehaviourMachine(GameObject go)
    {
        var machine = go.AddComponent<BehaviourMachine>();
        var idle = go.AddComponent<TordeVel.AI.Behaviours.Idle>();
        idle.animatorParameter = "Speed";
        var chase = go.AddComponent<TordeVel.AI.Behaviours.Chasing>();
        chase.speedRange = new Vector2(150, 200);
        chase.animatorParameter = "Speed";
        var attack = go.AddComponent<MeleeAttack>();
        attack.animatorParameter = "Attack";
        attack.isAnimatorParameterBoolean = true;
        attack.turnOffAnimationTime = 0.6f;
        var hit = go.AddComponent<TakingHit>();
        hit.animatorParameter = "Damage";
        hit.isAnimatorParameterBoolean = true;
        hit.hitTime = 0.4f;
        hit.OffHit.AddListener(machine.Default);
        machine.onDefault = WorldEnemyTreeAndFlyKinds.Roaming(go, idle);
        machine.onAgro = chase;
        machine.onIdealPositionToAttack = attack;
        machine.onHit = hit;
        machine.onDeath = go.AddComponent<TordeVel.AI.Behaviours.Death>();

        var agro = go.AddComponent<Agro>();
        agro.maxAttackDistance = 2.5f;
        agro.OnAggro.AddListener(machine.AgroOn);
        agro.OffAggro.AddListener(go.AddComponent<MobAggroCalls>().Default);
        agro.OnGetIdealConditionsToAttack.AddListener(machine.IdealPositionToAttack);
        agro.OnLoseIdealConditionsToAttack.AddListener(machine.AgroOn);
        Targeter(go).OnTargetDetected.AddListener(agro.On);
    }

    /// <summary>The older creature AI: a melee creature whose data make it walk leftwards, the way its room leads it.</summary>
    static void NoyahMelee(GameObject go)
    {
        var entity = go.AddComponent<EnemyAIEntity>();
        entity.enemyType = BehaviourUtils.EnemyType.Melee;
        entity.groundBehaviours = new[] { BehaviourList.GroundBehaviours.Walk, BehaviourList.GroundBehaviours.Flee };
        entity.airBehaviours = new BehaviourList.AirBehaviours[0];
        entity.mask = 1 << WorldEnemies.GroundLayer;
        var data = ScriptableObject.CreateInstance<MeleeEnemy>();
        data.name = "Melee";
        data.moveSpeed = 150;
        data.walkLeftPriority = data.walkRightPriority = 100;
        data.movementUpdateRate = 2;
        data.hitTime = 0.3f;
        data.attackKnockbackForces = new[] { new Vector2(0.12f, 1), new Vector2(0.8f, 1), new Vector2(0.5f, 1) };
        go.AddComponent<Noyah.Creatures.Enemies.Melee>().enemyData = data;
    }

    /// <summary>The behaviour tree as its asset holds it: attack when the hero is near (stop, cast the skill), else chase
    /// him; its variables mapped onto the vision service (target, sight, attack range) and the object itself.</summary>
    internal static BehaviorTree Tree(GameObject go, MobSkill skill, params string[] chasing)
    {
        var tree = go.AddComponent<BehaviorTree>();
        tree.RestartWhenComplete = true;
        tree.SetVariable("Owner", new SharedGameObject { PropertyMapping = "Transform/gameObject" });
        tree.SetVariable("Target", new SharedTransform { PropertyMapping = "VisionService/target" });
        tree.SetVariable("CanSeeTarget", new SharedBool { PropertyMapping = "VisionService/canSeeTarget" });
        tree.SetVariable("IsTargetWithinAttackRange", new SharedBool { PropertyMapping = "VisionService/isWithinAttackRange" });
        tree.SetVariable("FacingLeft", new SharedBool { Value = true });
        tree.SetVariable("MobSkill", new SharedObject { Value = skill });
        tree.SetVariable("MaxIdealDistance", new SharedFloat { Value = 2.5f });
        var attack = new Sequence { Children = { Task("IsTargetValid"), Task("IsTargetNear"), Task("Stop"), Task("CastSkill") } };
        var chase = new Sequence { Children = { Task("IsTargetValid") } };
        foreach (var name in chasing.Length > 0 ? chasing : new[] { "Chasing" }) chase.Children.Add(Task(name));
        tree.RootTask = new Selector { Children = { attack, chase } };
        return tree;
    }

    /// <summary>One task of the game's actions, each shared field naming the tree's variable of its own name.</summary>
    internal static Task Task(string name)
    {
        var task = (Task)System.Activator.CreateInstance(typeof(MobSkill).Assembly.GetType("Dravirel.BehaviourDesignerActions." + name));
        foreach (var field in task.GetType().GetFields())
            if (typeof(SharedVariable).IsAssignableFrom(field.FieldType))
            {
                var variable = (SharedVariable)System.Activator.CreateInstance(field.FieldType);
                variable.Name = char.ToUpper(field.Name[0]) + field.Name.Substring(1);
                field.SetValue(task, variable);
            }
        return task;
    }

    internal static AnimationCurve Identity => AnimationCurve.Linear(-1, -1, 1, 1);

    /// <summary>The older unit parts the utility and behaviour AIs read (move speed, stun, snare) and the vision
    /// service that finds the hero on his layer.</summary>
    internal static Unit Unit(GameObject go)
    {
        var unit = go.AddComponent<Unit>();
        unit.hp = unit.currentHp = 100;
        unit.moveSpeed = unit.currentMoveSpeed = 150;
        var vision = go.AddComponent<VisionService>();
        vision.radius = 12f;
        vision.whatIsTarget = 1 << WorldEnemies.PlayerLayer;
        vision.maxAttackRange = 2.5f;
        return unit;
    }

    /// <summary>A skill on a cooldown that plays the animator's bool <paramref name="param"/> while it lasts.</summary>
    internal static MobSkill Skill(GameObject go, string param)
    {
        var skill = go.AddComponent<MobSkill>();
        skill._animator = go.GetComponent<Animator>();
        skill.paramName = param;
        skill.animTime = 0.6f;
        skill.cooldown = 1.5f;
        return skill;
    }

    /// <summary>The animator's attack (bool <paramref name="param"/>, state "Attack") and damage states; the attack's clip
    /// switches on a box in front of the enemy that hurts the hero.</summary>
    internal static void Attacks(GameObject go, EnemyStats stats, string param, bool withBox = true)
    {
        var controller = new RuntimeAnimatorController();
        controller.AddState("Idle", 1f, true);
        controller.AddParameter(param, AnimatorControllerParameterType.Bool);
        controller.AddParameter("Damage", AnimatorControllerParameterType.Bool);
        controller.AddState("Attack", 0.6f, false);
        controller.AddState("Damage", 0.4f, false);
        if (withBox) controller.AddEvent("Attack", 0.4f, nameof(MobAttackClips.BoxOn), "AttackBox");
        if (withBox) controller.AddEvent("Attack", 0.9f, nameof(MobAttackClips.BoxOff), "AttackBox");
        controller.AddTransition("Idle", "Attack", false, 0f, (param, AnimatorConditionMode.If, 0f));
        controller.AddTransition(null, "Damage", false, 0f, ("Damage", AnimatorConditionMode.If, 0f));
        controller.AddTransition("Attack", "Idle", true, 1f);
        controller.AddTransition("Damage", "Idle", true, 1f, ("Damage", AnimatorConditionMode.IfNot, 0f));
        go.GetComponent<Animator>().runtimeAnimatorController = controller;
        go.AddComponent<MobAttackClips>();
        if (!withBox) return;

        var box = WorldScene.Obj("AttackBox", go);
        box.layer = WorldEnemies.EnemyLayer;
        box.transform.localPosition = new Vector3(-1.5f, 0, 0);
        var collider = box.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(3f, 1.5f);
        collider.enabled = false;
        var damager = box.AddComponent<HurtDamager>();
        damager._stats = stats;
        damager.hurtsOnlyAllies = false;
        damager.applyKnockback = true;
    }
}

/// <summary>The aggro's persistent call to its machine's Default, with no argument on an event that passes the target (as
/// the inspector holds it): each copy of the prefab calls its own machine.</summary>
public class MobAggroCalls : MonoBehaviour
{
    public void Default(GameObject target) => GetComponent<BehaviourMachine>().Default();
}

/// <summary>The curves of an enemy's attack clips: they switch its attack box on and off (Unity keeps them as clip data).</summary>
public class MobAttackClips : MonoBehaviour
{
    public void BoxOn(string box) => transform.Find(box).GetComponent<Collider2D>().enabled = true;

    public void BoxOff(string box) => transform.Find(box).GetComponent<Collider2D>().enabled = false;
}
