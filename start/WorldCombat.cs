using Dravirel.CorgiEngine;
using Dravirel.RPG;
using MoreMountains.CorgiEngine;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.MONRPG.Combat;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using SensorToolkit;
using Mirror;
using UnityEngine;

/// <summary>The hero's combat parts (hurt box, stat statuses, proc meter, movement, attacks, talents) and what the
/// scene adds for them (the status sounds, a training target), as the hero prefab and the scene hold them.</summary>
public static class WorldCombat
{
    public const int EnemyLayer = 9;

    /// <summary>The scene's side: the status configuration's buff sound.</summary>
    public static void Build(GameObject prefabs)
    {
        var status = GameObject.Find("StatusConfigs").GetComponent<StatusConfigs>();
        status.buffSound = status.gameObject.AddComponent<AudioSource>();
        CombatDummy(prefabs);

        // Each room's floor: a wide platform under its spawn point, that the hero stands and runs on.
        foreach (var room in prefabs.GetComponentsInChildren<Dravirel.Rooms.RoomData>(true))
        {
            var ground = WorldScene.Obj("Ground", room.gameObject);
            ground.layer = WorldEnemies.GroundLayer;
            ground.transform.localPosition = room.spawnPoints[0].transform.localPosition + new Vector3(0, -1f, 0);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(200f, 1f);

            // A ladder four units to the right of the spawn point, eight units high.
            var ladder = WorldScene.Obj("Ladder", room.gameObject);
            ladder.tag = "Ladder";
            ladder.transform.localPosition = room.spawnPoints[0].transform.localPosition + new Vector3(4f, 3.5f, 0);
            var rungs = ladder.AddComponent<BoxCollider2D>();
            rungs.isTrigger = true;
            rungs.size = new Vector2(1f, 8f);
            ladder.AddComponent<Dravirel.Character.PXLadder>();
        }
    }

    /// <summary>The training target the console spawns by name (Spawn CombatDummy 1): an enemy body that takes hits.</summary>
    static void CombatDummy(GameObject prefabs)
    {
        LayerMask.SetLayerName(EnemyLayer, "Enemy");
        var spawner = Object.FindObjectOfType<GodSpawner>();
        spawner.enemyLayerMask |= 1 << EnemyLayer;
        if (spawner.staticSealParticle == null) spawner.staticSealParticle = WorldScene.Prefab(prefabs, "StaticSeal", typeof(ParticleSystem));
        if (Object.FindObjectOfType<CombatExchange>() == null) WorldScene.Obj("CombatExchange").AddComponent<CombatExchange>();
        if (Object.FindObjectOfType<ArmorManager>() == null) WorldScene.Obj("ArmorManager").AddComponent<ArmorManager>();

        var dummy = WorldScene.Prefab(prefabs, "CombatDummy", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Rigidbody2D),
            typeof(NoyahID), typeof(EnemyStats), typeof(StatsModifier), typeof(PXKnockback), typeof(Archetypes));
        dummy.layer = EnemyLayer;
        dummy.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        dummy.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        var health = dummy.AddComponent<EnemyHealth>();
        health.hpInitHandledOutside = true;
        health.baseMax = health._current = 1000;
        dummy.AddComponent<Enemy>().defaultName = "Combat Dummy";
        spawner.spawnerItems.Add(new GodSpawnerItem { name = "CombatDummy", prefab = dummy });
    }

    /// <summary>The hero's ground combo: the ability, its three hit boxes in front of the hero (registered with the hit
    /// box manager as Combo1..3) and the animator states atk_1..atk_3 whose clips switch each hit box on and off; or,
    /// given <paramref name="shot"/>, whose clips call that method with the step's number (a shooter's combo).</summary>
    public static void Melee(GameObject hero, string shot = null)
    {
        var combo = hero.AddComponent<CharacterMeleeCombo>();
        combo.actionButton = "Attack";
        combo.dropTime = 0.5f;
        combo.attack1Stun = 0f;
        combo.trigger = "MeleeComboFreeze";

        var manager = hero.GetComponent<HitboxManager>();
        var controller = Controller();
        for (int i = 1; i <= 3; i++)
        {
            string state = "atk_" + i;
            controller.AddParameter("Attack" + i, AnimatorControllerParameterType.Trigger);
            controller.AddState(state, 0.4f, false);
            controller.AddTransition(i == 1 ? "idle" : "atk_" + (i - 1), state, false, 0f, ("Attack" + i, AnimatorConditionMode.If, 0f));
            if (i == 1) controller.AddTransition("run_1", state, false, 0f, ("Attack1", AnimatorConditionMode.If, 0f));
            controller.AddTransition(state, "idle", true, 1f);
            controller.AddEvent(state, 0.05f, "PlayCombo" + i + "SFX");
            controller.AddEvent(state, 0.1f, "ApplyMeleeCombo" + i + "Impulse");
            if (shot != null) { controller.AddEvent(state, 0.25f, shot + i); continue; }

            var box = WorldScene.Obj("Combo" + i, hero);
            box.transform.localPosition = new Vector3(2f, 0, 0);
            var collider = box.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;
            collider.size = new Vector2(3f, 1.5f);
            collider.enabled = false;
            var hitbox = box.AddComponent<Hitbox>();
            hitbox.damage = new DamageSource { damage = 10 * i, statusPercentage = 100, type = DamageType.Physic, intent = DamageIntent.Damage };
            hitbox.targets = 1 << EnemyLayer;
            manager.hitboxes.Add(new HitboxData { name = "Combo" + i, internalName = "Combo" + i, hitbox = hitbox });
            controller.AddEvent(state, 0.25f, nameof(AttackClips.HitboxOn), box.name);
            controller.AddEvent(state, 0.75f, nameof(AttackClips.HitboxOff), box.name);
        }
        hero.GetComponent<Animator>().runtimeAnimatorController = controller;
        hero.AddComponent<AttackClips>();

        // The clips' events: each step's push (to the combo, by the hero's id) and its swing sound.
        hero.AddComponent<Dravirel.Character.CharacterAnimationEvents>()._noyahID = hero.GetComponent<NoyahID>();
        var sfx = hero.AddComponent<Dravirel.Combat.PlayerCombatSFX>();
        sfx.OnCombo1 = Sound(hero, "Swing1");
        sfx.OnCombo2 = Sound(hero, "Swing2");
        sfx.OnCombo3 = Sound(hero, "Swing3");
    }

    /// <summary>A sound of the hero's (its own source and clip) that an event plays.</summary>
    public static Dravirel.Combat.OnCombatFx Sound(GameObject hero, string name)
    {
        var source = WorldScene.Obj(name, hero).AddComponent<AudioSource>();
        source.clip = AudioClip.Create(name, 44100, 1, 44100, false);
        var play = new Dravirel.Combat.OnCombatFx();
        play.AddListener(source.Play);
        return play;
    }

    /// <summary>The hero's animator: standing (idle) and running (run_1, while Walking), the attacks added to it.</summary>
    public static RuntimeAnimatorController Controller()
    {
        var controller = new RuntimeAnimatorController();
        controller.AddState("idle", 1f, true);
        controller.AddState("run_1", 0.6f, true);
        controller.AddParameter("Walking", AnimatorControllerParameterType.Bool);
        controller.AddTransition("idle", "run_1", false, 0f, ("Walking", AnimatorConditionMode.If, 0f));
        controller.AddTransition("run_1", "idle", false, 0f, ("Walking", AnimatorConditionMode.IfNot, 0f));
        return controller;
    }

    /// <summary>The timers that the hero's attack and dash abilities share.</summary>
    public static void Timers(GameObject hero)
    {
        var timers = hero.AddComponent<CharacterTimerManager>();
        timers.GroundMeleeTimer = new PXTimer();
        timers.DashTimer = new PXTimer();
        timers.CrouchMeleeTimer = new PXTimer();
    }

    /// <summary>A talent of Rhys's tree cast on input: Heaven Shield (Skill1), with its mana and cooldown curves and
    /// the shield area it leaves where it is cast.</summary>
    internal static void Talents(GameObject hero)
    {
        var tree = hero.GetComponentInChildren<Dravirel.RPG.Talents.TalentTree>(true).gameObject;
        var shield = WorldScene.Obj("HeavenShield", tree).AddComponent<HeavenShield>();
        shield.id = 2;
        shield.name = "heaven-shield";
        shield.inputAction = "Skill1";
        shield.spawnPoint = hero.transform;
        shield.duration = 3;
        shield.manaConsumed = AnimationCurve.Linear(1, 20, 15, 48);
        shield.cooldownCurve = AnimationCurve.Linear(1, 12, 15, 5);
        (shield.heal, shield.spellPowerPercentage) = (150, 50);

        // The area: a trigger zone (the heal's hit box when maximized) and a sensor that finds the allies inside.
        var area = WorldScene.Obj("HeavenShieldArea", Prefabs(hero));
        var zone = area.AddComponent<CircleCollider2D>();
        zone.isTrigger = true;
        zone.radius = 4;
        area.AddComponent<Hitbox>().damage = new DamageSource { intent = DamageIntent.Healing };
        var aoe = area.AddComponent<AOE>();
        aoe.skillName = "HeavenShield";
        aoe.timeActive = shield.duration;
        var sensor = WorldScene.Obj("Sensor", area).AddComponent<RangeSensor2D>();
        sensor.SensorRange = 4;
        sensor.gameObject.SetActive(false);
        area.AddComponent<HeavenShieldArea>().sensor = sensor;
        shield.area = area;
    }

    static GameObject Prefabs(GameObject hero) => hero.transform.parent.gameObject;

    /// <summary>The hero prefab's side.</summary>
    public static void BuildHero(GameObject hero)
    {
        var hurtbox = hero.AddComponent<Hurtbox>();
        WorldScene.Set(hurtbox, "_animator", hero.GetComponent<Animator>());
        hero.AddComponent<PXKnockback>().isPlayer = true;
        hero.AddComponent<PlayerStatsStatus>();
        hero.AddComponent<ProcManager>();
        Timers(hero);
        hero.AddComponent<HitboxManager>();

        // Movement: Corgi's walk, jump (double jump) and crouch, and the game's own dash.
        hero.AddComponent<CharacterHorizontalMovement>();
        hero.AddComponent<CharacterJump>();
        hero.AddComponent<CharacterCrouch>();
        hero.AddComponent<PXCharacterDash>();
        hero.AddComponent<PXCharacterLadder>();
        // The body that meets triggers (ladders, zones); the controller moves it.
        if (hero.GetComponent<Rigidbody2D>() == null) hero.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
    }
}

/// <summary>The attack clips' curves: each clip switches its hit box's collider on and off at its keyframes (Unity
/// animates the enabled flag; here the clip's events carry the same keyframes).</summary>
public class AttackClips : MonoBehaviour
{
    public void HitboxOn(string box)
    {
        // A clip left early (the next attack's transition) leaves its curve: only this clip's box is on.
        foreach (var hitbox in GetComponentsInChildren<Dravirel.RPG.Hitbox>()) hitbox.GetComponent<Collider2D>().enabled = hitbox.gameObject.name == box;
    }

    public void HitboxOff(string box) => transform.Find(box).GetComponent<Collider2D>().enabled = false;
}
