using System;
using System.Collections.Generic;
using Dravirel.MONNetwork;
using Dravirel.MONRPG.Combat;
using Dravirel.RPG;
using Dravirel.RPG.Misc;
using UnityEngine;

/// <summary>The five hero prefabs that the network manager spawns by the class picked in the menu: copies (prefab
/// variants) of the common hero, each with its class and its own attacks. Vylat, Rhys and Allure fight with the
/// ground combo's hit boxes; Lance shoots arrows, charged by holding Attack (CharacterLanceCombo, CharacterHold);
/// Ninn's combo steps each launch a projectile (NinnProjectiles).</summary>
public static class WorldHeroClasses
{
    public static void Build(MONNetworkManager manager, GameObject hero)
    {
        WorldHeroParts.Hero(hero);
        WorldHeroParts.Scene(hero.transform.parent.gameObject);
        manager.Lance = Variant(hero, Heroes.Lance);
        manager.Ninn = Variant(hero, Heroes.Ninn);
        manager.Rhys = Variant(hero, Heroes.Rhys);
        manager.Allure = Variant(hero, Heroes.Allure);
        manager.Vylat = hero;
        foreach (var melee in new[] { manager.Vylat, manager.Rhys, manager.Allure }) WorldCombat.Melee(melee);
        Lance(manager.Lance);
        Ninn(manager.Ninn);
        WorldHeroCombos.Build(manager);
        WorldHeroTalentTrees.Build(manager);
        WorldHeroTalents.Build(hero);
        WorldHeroTalents.Familiars(hero.transform.parent.gameObject);
    }

    static GameObject Variant(GameObject hero, Heroes heroes)
    {
        var copy = UnityEngine.Object.Instantiate(hero, hero.transform.parent);
        copy.name = hero.name + " " + heroes;
        copy.GetComponent<Hero>().heroes = heroes;
        return copy;
    }

    /// <summary>Lance's bow: a press shoots an arrow; held 0.35 s the shot is charged, 1.45 s fully charged (each
    /// element's arrow and impact).</summary>
    static void Lance(GameObject hero)
    {
        var combo = hero.AddComponent<CharacterLanceCombo>();
        combo.actionButton = "Attack";
        combo.dropTime = 0.5f;
        var controller = WorldCombat.Controller();
        controller.AddParameter("Attack1", AnimatorControllerParameterType.Trigger);
        controller.AddState("atk_1", 0.3f, false);
        foreach (var from in new[] { "idle", "run_1" }) controller.AddTransition(from, "atk_1", false, 0f, ("Attack1", AnimatorConditionMode.If, 0f));
        controller.AddTransition("atk_1", "idle", true, 1f);
        hero.GetComponent<Animator>().runtimeAnimatorController = controller;
        controller.AddEvent("atk_1", 0.05f, nameof(HeroSFXAnim.OnCombo1));
        hero.AddComponent<HeroSFXAnim>()._OnCombo1 = WorldCombat.Sound(hero, "Shot");

        var hold = hero.AddComponent<CharacterHold>();
        hold.actionButton = "Attack";
        hold.targets = 1 << WorldCombat.EnemyLayer;
        (hold.arrowPoint, hold.crouchPoint) = (Point(hero, "ArrowPoint", 0.5f), Point(hero, "CrouchPoint", 0f));
        hold.arrow = Projectile(Prefabs(hero), "Arrow");
        hold.hold1 = PerElement(() => Projectile(Prefabs(hero), "ChargedArrow"));
        hold.hold2 = PerElement(() => Projectile(Prefabs(hero), "FullArrow"));
        hold.impacts = PerElement(() => Impact(Prefabs(hero)));
        hold.arrowData = new List<ArrowData> { new ArrowData { damage = 20 }, new ArrowData { damage = 60 }, new ArrowData { damage = 120 } };
        for (int i = 1; i <= 3; i++) hold.shootSounds.Add(AudioClip.Create("Shot" + i, 4410, 1, 44100, false));
        hold.hold1Fx = Inactive(hero, "Hold1Fx");
        hold.hold2Fx = Inactive(hero, "Hold2Fx");
        hold.source = hero.AddComponent<AudioSource>();
        hold.holdStartSource = hero.AddComponent<AudioSource>();
        hold.holdSource = hero.AddComponent<AudioSource>();
    }

    /// <summary>Ninn's combo: each step's clip launches its projectile (water, magic) at the arrow point.</summary>
    static void Ninn(GameObject hero)
    {
        WorldCombat.Melee(hero, "NinnAttack");
        var ninn = hero.AddComponent<NinnProjectiles>();
        ninn.stats = hero.GetComponent<Stats>();
        ninn.ninnTransform = hero.transform;
        ninn.targets = 1 << WorldCombat.EnemyLayer;
        (ninn.arrowPoint, ninn.crouchPoint) = (Point(hero, "ArrowPoint", 0.5f), Point(hero, "CrouchPoint", 0f));
        ninn.projectiles = PerElement(() => Projectile(Prefabs(hero), "NinnProjectile"));
        ninn.impacts = PerElement(() => Impact(Prefabs(hero)));
        for (int i = 1; i <= 3; i++) ninn.ninnProjectileConfigs.Add(new NinnProjectileConfig { baseDamage = 10 * i });
    }

    static List<GameObject> PerElement(Func<GameObject> make)
    {
        var one = make();
        var list = new List<GameObject>();
        foreach (var _ in Enum.GetValues(typeof(Elements))) list.Add(one);
        return list;
    }

    static Transform Point(GameObject hero, string name, float y)
    {
        var point = WorldScene.Obj(name, hero);
        point.transform.localPosition = new Vector3(1f, y, 0);
        return point.transform;
    }

    static GameObject Inactive(GameObject hero, string name)
    {
        var go = WorldScene.Obj(name, hero);
        go.SetActive(false);
        return go;
    }

    static GameObject Prefabs(GameObject hero) => hero.transform.parent.gameObject;

    /// <summary>A flying shot: a body that gravity leaves alone and a trigger that meets its targets.</summary>
    public static GameObject Projectile(GameObject prefabs, string name)
    {
        var go = WorldScene.Obj(name, prefabs);
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(1f, 0.3f);
        return go;
    }

    /// <summary>What a shot leaves where it hits: a particle burst and a sound.</summary>
    public static GameObject Impact(GameObject prefabs)
    {
        var go = WorldScene.Obj("Impact", prefabs);
        var fx = go.AddComponent<ImpactFX>();
        WorldScene.Set(fx, "_particle", go.AddComponent<ParticleSystem>());
        WorldScene.Set(fx, "_sound", go.AddComponent<AudioSource>());
        return go;
    }
}
