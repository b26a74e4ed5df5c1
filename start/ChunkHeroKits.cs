using System;
using System.Collections.Generic;
using Dravirel.Combat;
using Dravirel.Combat.Hero;
using Dravirel.DefinitiveCombat;
using Dravirel.DefinitiveNetwork;
using Dravirel.Framework;
using Dravirel.RPG;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chunk world's heroes: the network manager spawns the one picked on its character selection screen (shown when
/// the host's client connects; a button per hero calls CharacterSelector.SetHero with the hero's number). Allure is the
/// common hero prefab; Ninn, Lance, Rhys and Vylat are its variants, each with its class and its Mirror-era kit in place
/// of Allure's HeroMelee: Ninn's HeroMeleeMix combo, whose clips launch her bolts (NinnCombatMix, through a
/// ProjectileLauncher per step and the ProjectileInstantiator); Lance's bow (HeroRangeCombat, its launchers' arrows);
/// Rhys and Vylat the earlier HeroMeleeCombat on the sword, with a HeroCombat skill on Skill3 (Rhys an area, Vylat a
/// projectile, each launched by its skill event).
/// </summary>
public static class ChunkHeroKits
{
    public static void Build(Network manager, Dravirel.Game.MistsOfNoyah game, GameObject prefabs)
    {
        var hero = manager.Allure = manager.playerPrefab;
        manager.Ninn = Variant(hero, Heroes.Ninn);
        manager.Lance = Variant(hero, Heroes.Lance);
        manager.Rhys = Variant(hero, Heroes.Rhys);
        manager.Vylat = Variant(hero, Heroes.Vylat);

        var selector = manager.charSelectionScreen.AddComponent<CharacterSelector>();
        selector.heroPrefab = hero;
        foreach (SelectedCharacter.Characters character in Enum.GetValues(typeof(SelectedCharacter.Characters)))
            WorldScene.Obj(character.ToString(), manager.charSelectionScreen).AddComponent<Button>().onClick.AddListener(() => selector.SetHero((int)character));

        Ninn(manager.Ninn, prefabs);
        Lance(manager.Lance, game, prefabs);
        Melee(manager.Rhys, ProjectileLauncher(manager.Rhys, "AreaPoint", Shot(prefabs, "RhysArea", 3f, 15), new Vector2(1, 0), 0), typeof(HeroAreaSkill));
        Melee(manager.Vylat, ProjectileLauncher(manager.Vylat, "SkillPoint", Shot(prefabs, "VylatBolt", 0.3f, 15), new Vector2(1, 0), 1500), typeof(HeroProjectileSkill));
        // Their older combat holds the shared clips' "Attack" bool: while it is held the first strike's clip plays, sword out.
        hero.GetComponent<Animator>().runtimeAnimatorController.AddTransition("idle", "atk_1", false, 0f, ("Attack", AnimatorConditionMode.If, 0f));
    }

    static GameObject Variant(GameObject hero, Heroes heroes)
    {
        var copy = UnityEngine.Object.Instantiate(hero, hero.transform.parent);
        copy.name = heroes.ToString();
        copy.GetComponent<Hero>().heroes = heroes;
        UnityEngine.Object.DestroyImmediate(copy.GetComponent<HeroMelee>());
        return copy;
    }

    /// <summary>Ninn: HeroMeleeMix's three steps (the atk clips), each clip launching its bolt east or west (the heroes share
    /// the attack clips' controller; only Ninn's NinnCombatMix receives these events).</summary>
    static void Ninn(GameObject hero, GameObject prefabs)
    {
        hero.AddComponent<HeroMeleeMix>();
        var mix = hero.AddComponent(typeof(ProjectileLauncher).Assembly.GetType("Dravirel.Combat.NinnCombatMix"));
        var launchers = new List<ProjectileLauncher>();
        for (int i = 1; i <= 3; i++)
        {
            launchers.Add(ProjectileLauncher(hero, "NinnPoint" + i, Shot(prefabs, "NinnBolt" + i, 0.3f, 10 * i), new Vector2(1, 0), 1500));
            hero.GetComponent<Animator>().runtimeAnimatorController.AddEvent("atk_" + i, 0.3f, "LauchCombo" + i);
        }
        WorldScene.Set(mix, "ninnLaunchers", launchers);
        WorldScene.Set(mix, "Damages", new List<float> { 10, 20, 30 });
        WorldScene.Set(mix, "controller", hero.GetComponent<HeroControllerManager>());
    }

    /// <summary>A launcher in front of the hero that shoots a prefab through the hero's projectile instantiator.</summary>
    static ProjectileLauncher ProjectileLauncher(GameObject hero, string name, GameObject shot, Vector2 direction, float velocity)
    {
        var launcher = WorldScene.Obj(name, hero).AddComponent<ProjectileLauncher>();
        launcher.transform.localPosition = new Vector3(1f, 0.3f, 0);
        launcher.origin = launcher.transform;
        launcher.direction = direction;
        launcher.velocity = velocity;
        launcher.projectile = shot;
        launcher.invertDirection = true;
        WorldScene.Set(launcher, "_projectileInstantiator", hero.GetComponent<ProjectileInstantiator>() ?? hero.AddComponent<ProjectileInstantiator>());
        return launcher;
    }

    /// <summary>A shot of the older chain: a gravity-free trigger whose hitter meets the mobs and whose damager hurts their
    /// damageable once; its speed kept; gone after 3 s.</summary>
    static GameObject Shot(GameObject prefabs, string name, float radius, float damage)
    {
        var shot = WorldScene.Prefab(prefabs, name);
        shot.AddComponent<Rigidbody2D>().gravityScale = 0;
        shot.AddComponent<CircleCollider2D>().radius = radius;
        shot.GetComponent<Collider2D>().isTrigger = true;
        shot.AddComponent<Dravirel.Physics.SpeedKeeper>();
        var hitter = shot.AddComponent<Hitter>();
        hitter.whatIsEnemy = 1 << ChunkCombat.MobLayer;
        var damager = shot.AddComponent<Damager>();
        WorldScene.Set(damager, "_hitter", hitter);
        damager.damage = damage;
        damager.isProjectile = true;
        damager.onDamageGUI = new OnHitEvent();
        shot.AddComponent<AutoDestructible>().time = 3;
        return shot;
    }

    /// <summary>Lance's bow: a press shoots an arrow and starts the charge (0.35 s to the first level, 1.45 s to the
    /// second); a release once charged shoots the full arrow; each arrow a projectile of the networked chain.</summary>
    static void Lance(GameObject hero, Dravirel.Game.MistsOfNoyah game, GameObject prefabs)
    {
        var bow = hero.AddComponent<HeroRangeCombat>();
        bow.arrowPoint = WorldScene.Obj("ArrowPoint", hero).transform;
        bow.arrowPoint.localPosition = new Vector3(1f, 0.3f, 0);
        bow.crouchedPoint = WorldScene.Obj("CrouchedPoint", hero).transform;
        bow.crouchedPoint.localPosition = new Vector3(1f, -0.2f, 0);
        bow.OnFastAttack = new RangeAttackEvent();
        bow.OnHold1 = new RangeAttackEvent();
        bow.OnHold2 = new RangeAttackEvent();
        bow.holdTimes = new List<float> { 0.35f };
        bow.holdPowerTimes = new List<float> { 0.35f, 1.45f };
        for (int i = 1; i <= 2; i++) bow.holdParticles.Add(WorldScene.Obj("Hold" + i, hero).AddComponent<ParticleSystem>());
        bow.chargeStart = hero.AddComponent<AudioSource>();
        bow.chargeLoop = hero.AddComponent<AudioSource>();
        foreach (var arrow in new[] { "Arrow", "ChargedArrow", "FullArrow" })
        {
            var shot = WorldScene.Prefab(prefabs, arrow);
            shot.AddComponent<Rigidbody2D>().gravityScale = 0;
            shot.AddComponent<BoxCollider2D>().isTrigger = true;
            shot.AddComponent<Dravirel.Physics.SpeedKeeper>();
            var damager = shot.AddComponent<NetworkDamager>();
            damager.isProjectile = true;
            var hitter = shot.AddComponent<NetworkProjectileHitter>();
            hitter.networkDamager = damager;
            hitter.skill = game.skillDatabase.skills.Find(s => s.ID == "arrow");
            hitter.whatIsEnemy = 1 << ChunkCombat.MobLayer;
            shot.AddComponent<AutoDestructible>().time = 3;
            var launcher = hero.AddComponent<Launcher>();
            launcher.launchPoint = bow.arrowPoint;
            launcher.velocity = new Vector2(1500, 0);
            launcher.prefab = shot;
            bow.launchers.Add(launcher);
        }
    }

    /// <summary>Rhys and Vylat: the earlier HeroMeleeCombat's combo on the sword's damager, and a HeroCombat skill on Skill3
    /// that launches its shot when its cast's wind-up ends.</summary>
    static void Melee(GameObject hero, ProjectileLauncher launcher, Type skillType)
    {
        var melee = hero.AddComponent<HeroMeleeCombat>();
        WorldScene.Set(melee, "_identity", hero.GetComponent<Mirror.NetworkIdentity>());
        WorldScene.Set(melee, "_damagers", new[] { hero.transform.Find("Sword").GetComponent<NetworkDamager>() });
        melee.slashParticle = WorldScene.Obj("Slash", hero).AddComponent<ParticleSystem>();
        var skill = hero.AddComponent(skillType);
        WorldScene.Set(skill, "actionButton", "Skill3");
        WorldScene.Set(skill, "animationName", "Skill3");
        WorldScene.Set(skill, "castTime", 0.3f);
        WorldScene.Set(skill, "castDelay", 0.2f);
        var onSkill = new OnSkillEvent();
        onSkill.AddListener(launcher.Launch);
        WorldScene.Set(skill, "OnSkill", onSkill);
    }
}
