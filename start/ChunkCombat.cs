using Dravirel.Combat;
using Dravirel.DefinitiveCombat;
using Dravirel.DefinitiveCombat.FX;
using Dravirel.DefinitiveCombat.Misc;
using UnityEngine;

/// <summary>
/// The chunk world hero's spells of the networked combat: Skill1 launches a sun bolt (the hero's Launcher; the bolt's
/// projectile hitter, damager, speed keeper, sound on impact and self-destruction); Skill2 is Rising Sun (the hero rises
/// while it casts, its blocker stops it under a ceiling, and it falls leaving a burning area: the area instantiator and
/// the area's hitter). Their skills are rows of skills.tsv. The thorns lie on the mobs' layer that the spells hit and
/// take their hits (their damageable and animator); hit, the hero is immune a while (flash, layer change). Z summons his
/// spirit (WorldEnemyUtility.Summon).
/// </summary>
public static class ChunkCombat
{
    public const int MobLayer = 9;

    public static void Build(Dravirel.Game.MistsOfNoyah game, GameObject hero, GameObject prefabs)
    {
        LayerMask.SetLayerName(MobLayer, "Enemy");
        var thorns = GameObject.Find("Thorns");
        thorns.layer = MobLayer;
        WorldScene.Set(thorns.GetComponent<Unit>(), "_animator", thorns.AddComponent<Animator>());
        thorns.AddComponent<NetworkDamageable>();
        // The older damageable, which keeps the health it shows from the unit's.
        thorns.AddComponent<Damageable>();
        // Their glow, which plays while they live and stops when they die.
        var glow = WorldScene.Obj("Glow", thorns).AddComponent<ParticleSystem>();
        var hider = thorns.AddComponent<Dravirel.Utils.UnitHider>();
        hider.unit = thorns.GetComponent<Unit>();
        hider.particle = glow;

        // Hit, the hero is immune a while: he flashes, and his layer changer moves him onto the invincible layer, out of
        // the thorns' reach, and back when it ends.
        LayerMask.SetLayerName(WorldHero.InvincibleLayer, "Invincible");
        hero.AddComponent<TordeVel.Physics2d.LayerChanger>().layer = "Invincible";
        hero.AddComponent<Dravirel.FX.Immune>().flashMaterial = new Material((Shader)null);

        // Skill1: the bolt, launched from in front of the hero.
        var bolt = Spell(prefabs, "SunBolt", out var boltDamager);
        bolt.AddComponent<CircleCollider2D>().radius = 0.3f;
        bolt.GetComponent<Collider2D>().isTrigger = true;
        bolt.AddComponent<Dravirel.Physics.SpeedKeeper>();
        var hitter = bolt.AddComponent<NetworkProjectileHitter>();
        hitter.networkDamager = boltDamager;
        hitter.skill = game.skillDatabase.skills.Find(s => s.ID == "sun-bolt");
        hitter.whatIsEnemy = 1 << MobLayer;
        boltDamager.isProjectile = true;
        bolt.AddComponent<AutoDestructible>().time = 3;
        bolt.GetComponent<AutoDestructible>().projectileHitter = hitter;
        var impact = WorldScene.Prefab(prefabs, "SunBoltImpact");
        impact.AddComponent<AudioSource>().clip = AudioClip.Create("SunBoltImpact", 44100, 1, 44100, false);
        bolt.AddComponent<ProjectileAudioSource>().audioSourcePrefab = impact;

        var launcher = hero.AddComponent<Launcher>();
        launcher.launchPoint = Point(hero, "LaunchPoint", new Vector3(1.5f, 0, 0));
        launcher.velocity = new Vector2(1500, 0);
        launcher.prefab = bolt;
        var skill1 = hero.GetComponent<Skill>();
        skill1.isProjectile = true;
        skill1.launcher = launcher;

        // Skill2: Rising Sun.
        var rising = hero.AddComponent<RisingSun>();
        rising.rb2d = hero.GetComponent<Rigidbody2D>();
        rising.speed = 200;
        var top = Point(hero, "RisingSunBlocker", new Vector3(0, 1f, 0)).gameObject;
        var head = top.AddComponent<BoxCollider2D>();
        head.isTrigger = true;
        head.size = new Vector2(0.8f, 0.3f);
        var blocker = top.AddComponent<RisingSunBlocker>();
        blocker.RisingSun = rising;
        blocker.whatIsCollision = 1 << ChunkHero.GroundLayer;

        var area = Spell(prefabs, "RisingSunArea", out var areaDamager);
        area.AddComponent<CircleCollider2D>().radius = 3;
        area.GetComponent<Collider2D>().isTrigger = true;
        var areaHitter = area.AddComponent<NetworkAreaHitter>();
        areaHitter.skill = game.skillDatabase.skills.Find(s => s.ID == "rising-sun");
        areaHitter.networkDamager = areaDamager;
        areaHitter.whatIsEnemy = 1 << MobLayer;
        areaHitter.isOneShoot = true;
        // Its burn: a flare (the damager's FX) and one of its sounds at random (the damager's event) on each hit.
        var flare = area.AddComponent<ParticleSystem>();
        area.AddComponent<DamagerFX>().FXEvents = new UnityEngine.Events.UnityEvent();
        area.GetComponent<DamagerFX>().FXEvents.AddListener(flare.Play);
        var sounds = area.AddComponent<Dravirel.Utils.SoundRandomizer>();
        sounds.audioSource = area.AddComponent<AudioSource>();
        for (int i = 1; i <= 3; i++) sounds.sounds.Add(AudioClip.Create("Burn" + i, 4410, 1, 44100, false));
        areaDamager.OnDamage = new UnityEngine.Events.UnityEvent();
        areaDamager.OnDamage.AddListener(sounds.PlayRandomSound);
        var life = area.AddComponent<AutoDestructible>();
        life.time = 0.5f;
        life.smartDeletion = true;
        life.networkAreaHitter = areaHitter;
        var instantiator = hero.AddComponent<AreaInstantiator>();
        instantiator.point = hero.transform;
        instantiator.prefab = area;

        var skill2 = hero.AddComponent<Skill>();
        skill2.shortcut = "Skill2";
        skill2.manaConsume = 10;
        skill2.castTime = 0.5f;
        skill2.baseCooldown = 4;
        skill2.skillParam = "Cast";
        skill2.groundCast = false;
        skill2.isAreaSkill = true;
        skill2.areaInstantiator = instantiator;
        // Its cast's effects (the effect aggregator's steps): the rise at once, the fall as the cast ends.
        var fx = hero.AddComponent<FXAggregator>();
        foreach (var (delay, step) in new (float, UnityEngine.Events.UnityAction)[] { (0, rising.Rise), (skill2.castTime, rising.Fall) })
        {
            var aggregable = new FXAggregable { delay = delay, OnFX = new UnityEngine.Events.UnityEvent() };
            aggregable.OnFX.AddListener(step);
            fx.FXs.Add(aggregable);
        }
        skill2.OnCastStart = new SkillFXEvent();
        skill2.OnCastStart.AddListener(fx.PlayFXs);
        WorldEnemyUtility.Summon(game, hero, prefabs);
    }

    /// <summary>A spell's prefab: a body without gravity and the damager its hitter deals through.</summary>
    static GameObject Spell(GameObject prefabs, string name, out NetworkDamager damager)
    {
        var go = WorldScene.Prefab(prefabs, name);
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        damager = go.AddComponent<NetworkDamager>();
        return go;
    }

    static Transform Point(GameObject hero, string name, Vector3 at)
    {
        var point = WorldScene.Obj(name, hero);
        point.transform.localPosition = at;
        return point.transform;
    }
}
