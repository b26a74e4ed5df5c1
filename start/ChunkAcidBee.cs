using Dravirel.Combat;
using Dravirel.Combat.UI;
using UnityEngine;

/// <summary>
/// The chunk world's older combat chain (Hitter, Damager, Damageable). An acid bee (Noyah's flying creature) hovers past
/// the thorns: it flies at the hero on its layer and spits acid drops (AcidShootRPC). Each drop's hitter waits a moment
/// after it is spat (its delayer), then its damager strikes what it meets and spends the drop, splashing acid on the target
/// (the particle on enemy, a splash sprite that fades). The bee stings on contact: its body's continuous hitter and damager,
/// whose sting particle plays on the one stung. The thorns' older damageable shows its hits on a floating health bar under
/// the in-game canvas.
/// </summary>
public static class ChunkAcidBee
{
    public static void Build(GameObject prefabs)
    {
        var bee = WorldScene.Obj("AcidBee");
        bee.layer = ChunkCombat.MobLayer;
        bee.transform.position = new Vector3(70, 3, 0);
        bee.AddComponent<Photon.Pun.PhotonView>();
        bee.AddComponent<Mirror.NetworkIdentity>();
        bee.AddComponent<Rigidbody2D>();
        bee.AddComponent<Animator>();
        bee.AddComponent<SpriteRenderer>();
        var body = bee.AddComponent<CircleCollider2D>();
        body.isTrigger = true;
        body.radius = 0.5f;
        var fly = bee.AddComponent<Noyah.AI.V2.Fly>();
        fly.visionRadius = 8;
        fly.targetLayer = 1 << 0;
        fly.obstaclesLayer = 1 << ChunkHero.GroundLayer;
        fly.distanceToShoot = 6;
        fly.attackCooldown = 1;

        var acid = WorldScene.Prefab(prefabs, "AcidDrop");
        var rb = acid.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0;
        var drop = acid.AddComponent<CircleCollider2D>();
        drop.isTrigger = true;
        drop.radius = 0.2f;
        var projectile = acid.AddComponent<Dravirel.Experimental.AcidProjectile>();
        WorldScene.Set(projectile, "_rigidbody2D", rb);
        projectile.projectileSpeed = 300;
        var hitter = Hitter(acid, false);
        acid.AddComponent<HitterDelayer>().Delay = 0.2f;
        var damager = Damager(acid, hitter, 10);
        damager.isProjectile = true;
        var splash = WorldScene.Prefab(prefabs, "AcidSplash", typeof(ParticleSystem));
        var fade = splash.AddComponent<KillSpriteAfterTime>();
        fade.sr = splash.AddComponent<SpriteRenderer>();
        (fade.aliveTime, fade.fadeAway, fade.fadeCurve) = (1f, true, AnimationCurve.Linear(0, 1, 1, 0));
        var onEnemy = acid.AddComponent<Dravirel.FX.CombatParticleOnEnemy>();
        onEnemy.particle = splash;
        damager.onDamageGUI.AddListener(onEnemy.PlayHitParticle);
        fly.attackProjectile = acid;

        // The sting: a hitter that strikes while the hero stays in the bee's body.
        var sting = Damager(bee, Hitter(bee, true), 5);
        var hit = bee.AddComponent<CombatHitParticle>();
        hit.particle = WorldScene.Obj("Sting", bee).AddComponent<ParticleSystem>();
        sting.onDamageGUI.AddListener(hit.Play);

        // The thorns' bar, on the in-game canvas (ChunkHeroCombat.cs).
        var thorns = GameObject.Find("Thorns");
        var bars = thorns.AddComponent<MobHealthBarManager>();
        bars.pos = WorldScene.Obj("BarPoint", thorns).transform;
        bars.pos.localPosition = new Vector3(0, 1.5f, 0);
        bars.prefab = WorldScene.Prefab(prefabs, "MobHealthBar");
        var bar = bars.prefab.AddComponent<HealthBar>();
        bar.bar = WorldScene.Obj("Bar", bars.prefab).AddComponent<UnityEngine.UI.Image>();
        bar.delayedBar = WorldScene.Obj("Delayed", bars.prefab).AddComponent<UnityEngine.UI.Image>();
        bar.delayedBarTime = 0.1f;
        var damageable = thorns.GetComponent<Damageable>();
        damageable.onHit ??= new HitEvent();
        damageable.onHit.AddListener(bars.OnHit);
        // Networked scene objects wait inactive until the server spawns them (the bar is the server's).
        bee.SetActive(false);
        thorns.SetActive(false);
    }

    static Hitter Hitter(GameObject go, bool continuos)
    {
        var hitter = go.AddComponent<Hitter>();
        hitter.whatIsEnemy = 1 << 0;
        hitter.continuos = continuos;
        hitter.dotRate = 1f;
        return hitter;
    }

    static Damager Damager(GameObject go, Hitter hitter, float damage)
    {
        var damager = go.AddComponent<Damager>();
        WorldScene.Set(damager, "_hitter", hitter);
        damager.damage = damage;
        damager.onDamageGUI ??= new OnHitEvent();
        return damager;
    }
}
