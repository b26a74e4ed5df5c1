using Com.Dravirel.Noyah.Network;
using Dravirel.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The oldest Photon session, the scene "Network": Com.Dravirel.Noyah.Network.NetworkManager with its login screen (the
/// nickname field and Login, which connects) and its room screen (the room field and Join, which joins or else creates
/// that room); once in a room online (on the Photon stand-in's in-process server) it loads "JumpTestScene(Al)"
/// additively (a ground), instantiates through Photon the hero that CharacterSelector hands on from the lobby, or else
/// the selection's own (Hero(): HeroController, HeroCombatController...; registered in Resources by name) and gives it a
/// virtual camera with its CameraShake. Offline, the manager leaves the room to others.
/// </summary>
public static class PhotonNetworkScene
{
    public const string Name = "Network", Level = "JumpTestScene(Al)";

    public static void Register()
    {
        SceneManager.Register(Name, Build);
        SceneManager.Register(Level, BuildLevel);
    }

    public static void Build()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The hero the selection holds, as its asset does, when no lobby's CharacterSelector has handed one on.
        if (SelectedCharacter.heroPrefab == null) SelectedCharacter.heroPrefab = Hero();
        var assets = new GameObject("(NetworkPrefabs)");
        assets.SetActive(false);
        var canvas = new GameObject("NetworkCanvas");
        var manager = canvas.AddComponent<NetworkManager>();
        manager.cinemachinePrefab = WorldScene.Prefab(assets, "HeroCamera", typeof(Cinemachine.CinemachineVirtualCamera), typeof(CameraShake));
        manager.loginScreen = MenuUi.Child(canvas.transform, "Login");
        manager.nameField = MenuUi.Child(manager.loginScreen.transform, "Name").AddComponent<InputField>();
        MenuUi.Button(manager.loginScreen.transform, "Enter", manager.getName);
        manager.roomScreen = MenuUi.Child(canvas.transform, "Room");
        manager.roomField = MenuUi.Child(manager.roomScreen.transform, "Name").AddComponent<InputField>();
        MenuUi.Button(manager.roomScreen.transform, "Join", manager.getRoom);
        manager.roomScreen.SetActive(false);
        // The day count that the hero sword's damager reads at its start.
        var days = new GameObject("DayCounter");
        days.tag = "TimeManager";
        days.AddComponent<Dravirel.DayCycle.DayCounter>();
    }

    static GameObject hero;

    /// <summary>The hero prefab of this era, an asset (under an inactive root kept across loads, made once per run),
    /// registered in Resources under its name for PhotonNetwork.Instantiate.</summary>
    public static GameObject Hero()
    {
        if (hero != null) return hero;
        var assets = new GameObject("(HeroAssets)");
        assets.SetActive(false);
        Object.DontDestroyOnLoad(assets);
        hero = WorldScene.Prefab(assets, "OldHero", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Photon.Pun.PhotonView), typeof(Unit));
        hero.tag = "Player";
        hero.GetComponent<Unit>().shouldHaveDespawner = false;
        ChunkHero.Build(hero);
        ChunkHero.StateMover(hero);
        Sword(hero, assets);
        Resources.Register(hero.name, hero);
        return hero;
    }

    /// <summary>The hero's sword: its attack clips (atk_1..3, entered on HeroCombatController's Attack1..3 from any state)
    /// switch its box on from a fifth to four fifths; its older hitter strikes the mobs' layer and
    /// its damager's onDamageGUI calls the controller's OnMobHit (shake, hit stop, the melee hit particle).</summary>
    static void Sword(GameObject hero, GameObject assets)
    {
        var controller = new RuntimeAnimatorController();
        controller.AddState("idle", 1f, true);
        for (int i = 1; i <= 3; i++)
        {
            controller.AddParameter("Attack" + i, AnimatorControllerParameterType.Trigger);
            controller.AddState("atk_" + i, 0.3f, false);
            controller.AddTransition(null, "atk_" + i, false, 0f, ("Attack" + i, AnimatorConditionMode.If, 0f));
            controller.AddTransition("atk_" + i, "idle", true, 1f);
            controller.AddEvent("atk_" + i, 0.2f, nameof(ClipHitboxes.HitboxOn), "Sword");
            controller.AddEvent("atk_" + i, 0.8f, nameof(ClipHitboxes.HitboxOff), "Sword");
        }
        hero.GetComponent<Animator>().runtimeAnimatorController = controller;
        hero.AddComponent<ClipHitboxes>();
        var sword = WorldScene.Obj("Sword", hero);
        sword.transform.localPosition = new Vector3(1.5f, 0, 0);
        var blade = sword.AddComponent<BoxCollider2D>();
        (blade.isTrigger, blade.size, blade.enabled) = (true, new Vector2(2.5f, 1.5f), false);
        var hitter = sword.AddComponent<Dravirel.Combat.Hitter>();
        hitter.whatIsEnemy = 1 << ChunkCombat.MobLayer;
        var damager = sword.AddComponent<Dravirel.Combat.Damager>();
        WorldScene.Set(damager, "_hitter", hitter);
        var combat = hero.GetComponent<HeroCombatController>();
        damager.onDamageGUI.AddListener(combat.OnMobHit);
        combat.meleeHitParticle = WorldScene.Prefab(assets, "MeleeHitParticle", typeof(ParticleSystem));
    }

    /// <summary>The jump test level: one long ground on the ground layer, and a ground mob of the V2 creatures that paces it
    /// at random (its body kinematic, players pass through it).</summary>
    static void BuildLevel()
    {
        var ground = new GameObject("Ground");
        ground.layer = ChunkHero.GroundLayer;
        ground.transform.position = new Vector3(0, -2, 0);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(400, 2);
        var mob = new GameObject("GroundMelee");
        mob.transform.position = new Vector3(15, -0.5f, 0);
        mob.AddComponent<SpriteRenderer>();
        mob.AddComponent<Animator>();
        mob.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        mob.AddComponent<BoxCollider2D>().isTrigger = true;
        mob.AddComponent<Noyah.AI.V2.GroundMelee>().movementStrategy = Noyah.AI.V2.GroundMelee.MovementStrategy.Random;
        mob.layer = ChunkCombat.MobLayer;
        PhotonOldWorld.Build();
    }
}
