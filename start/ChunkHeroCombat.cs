using Dravirel.Combat.Hero;
using Dravirel.Combat.UI;
using Dravirel.DefinitiveCombat;
using Dravirel.DefinitiveCombat.FX;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The chunk hero's Mirror-era melee kit (Allure, a melee hero): HeroMelee's combo on the Attack action, its sword (a
/// hitbox that the attack clips switch on and off, with its hitter and damager; a hit freezes the swing) and the Proc that
/// a sword hit may arm (up, forward and Attack on the ground strike it), with its indicator over the hero and the HUD's
/// proc counter; the hero's own bar driver; its water checks (UnderWater, which sets the mover's gravity and jump height
/// in water through UnderWaterEdition, and the liquids its bucket reads) and a pond east of the thorns; the thorns'
/// damage numbers, shown on the in-game canvas when their older damageable is hit.
/// </summary>
public static class ChunkHeroCombat
{
    public const int AttackLayer = 11;

    public static void Build(Dravirel.Game.MistsOfNoyah game, GameObject hero, GameObject prefabs)
    {
        // The attack clips: the combo's three strikes (triggered by HeroMelee, or held by the older combat's bools) and the
        // proc strike; the sword is out from a fifth to four fifths of each.
        var controller = hero.GetComponent<Animator>().runtimeAnimatorController;
        for (int i = 1; i <= 3; i++)
        {
            string state = "atk_" + i;
            controller.AddParameter("Attack" + i, AnimatorControllerParameterType.Trigger);
            controller.AddState(state, 0.3f, false);
            controller.AddTransition(i == 1 ? "idle" : "atk_" + (i - 1), state, false, 0f, ("Attack" + i, AnimatorConditionMode.If, 0f));
            controller.AddTransition(state, "idle", true, 1f);
            controller.AddEvent(state, 0.2f, nameof(ClipHitboxes.HitboxOn), "Sword");
            controller.AddEvent(state, 0.8f, nameof(ClipHitboxes.HitboxOff), "Sword");
        }
        controller.AddParameter("Proc", AnimatorControllerParameterType.Trigger);
        controller.AddState("procAtk", 0.6f, false);
        controller.AddTransition(null, "procAtk", false, 0f, ("Proc", AnimatorConditionMode.If, 0f));
        controller.AddTransition("procAtk", "idle", true, 1f);
        hero.AddComponent<ClipHitboxes>();

        // The sword strikes from its own layer, which the hero's layer changer leaves as it is while he is immune.
        LayerMask.SetLayerName(AttackLayer, "HeroAttack");
        var sword = WorldScene.Obj("Sword", hero);
        sword.layer = AttackLayer;
        sword.transform.localPosition = new Vector3(1.5f, 0, 0);
        var blade = sword.AddComponent<BoxCollider2D>();
        blade.isTrigger = true;
        blade.size = new Vector2(2.5f, 1.5f);
        blade.enabled = false;
        var damager = sword.AddComponent<NetworkDamager>();
        damager.unit = hero.GetComponent<Unit>();
        var hitter = sword.AddComponent<NetworkSimpleHitter>();
        hitter.identity = hero.GetComponent<Mirror.NetworkIdentity>();
        hitter.networkDamager = damager;
        hitter.whatIsEnemy = 1 << ChunkCombat.MobLayer;
        hitter.skill = game.skillDatabase.skills.Find(s => s.ID == "slash");
        hero.AddComponent<Mirror.NetworkAnimator>().animator = hero.GetComponent<Animator>();
        hero.AddComponent<HeroMelee>().damagers.Add(damager);
        // The sword's hit sounds: the owner's sorter plays its first clip on each hit of its damagers.
        var hitSounds = hero.AddComponent<MultiDamagerNetworkSoundSorter>();
        hitSounds.damagers.Add(damager);
        for (int i = 1; i <= 3; i++) hitSounds.sounds.Add(AudioClip.Create("SwordHit" + i, 4410, 1, 44100, false));
        hitSounds.source = sword.AddComponent<AudioSource>();

        // The proc: armed by a sword hit (its chance is in percent: each hit arms it, at most once in its own 6 s), with
        // its flash over the hero.
        var proc = hero.AddComponent<Proc>();
        proc.damagers.Add(damager);
        proc.procChance = 100;
        proc.mainProcFX = Fx(hero, "ProcFX");
        var indicator = hero.AddComponent<ProcIndicator>();
        indicator.procUI = WorldScene.Obj("ProcUI", hero);
        indicator.procUI.transform.localPosition = new Vector3(0, 1.2f, 0);
        indicator.left = WorldScene.Obj("Left", indicator.procUI);
        indicator.right = WorldScene.Obj("Right", indicator.procUI);
        indicator.timer = WorldScene.Obj("Timer", indicator.procUI).AddComponent<UnityEngine.UI.Image>();
        indicator.timer.fillAmount = 1;
        indicator.fXAggregator = Fx(indicator.procUI, "ReadyFX");
        indicator.procUI.SetActive(false);
        var counter = WorldScene.Obj("ProcCounter", GameObject.Find("HUD")).AddComponent<ProcCounter>();
        counter.proc1 = WorldScene.Obj("Proc1", counter.gameObject);
        counter.proc2 = WorldScene.Obj("Proc2", counter.gameObject);
        counter.proc3 = WorldScene.Obj("Proc3", counter.gameObject);
        foreach (var icon in new[] { counter.proc1, counter.proc2, counter.proc3 }) icon.SetActive(false);

        hero.AddComponent<HeroHealthBarManager>();

        // Water: the mover's water probe also drives the older checks.
        var mover = hero.GetComponent<HeroControllerManager>();
        var edition = hero.AddComponent<UnderWaterEdition>();
        edition.rigidbody2D = hero.GetComponent<Rigidbody2D>();
        edition.heroControllerManager = mover;
        edition.gravityUnderWater = 0.4f;
        edition.jumpHeightUnderWater = 2;
        var under = hero.AddComponent<UnderWater>();
        under.waterCheck = mover.waterCheck;
        under.whatIsWater = mover.whatIsWater;
        under.waterCheckRadius = mover.waterCheckRadius;
        under.breathDuration = 10;
        under.waterContact = new UnityEvent();
        under.waterContact.AddListener(edition.WaterContact);
        under.waterExit = new UnityEvent();
        under.waterExit.AddListener(edition.WaterExit);
        var liquids = hero.AddComponent<LiquidBehaviour>();
        liquids.liquidCheck = mover.waterCheck;
        liquids.checkRadius = mover.waterCheckRadius;
        liquids.liquids = new System.Collections.Generic.List<Liquid> { new Liquid { liquidLayer = mover.whatIsWater, tag = "Untagged", enter = new UnityEvent(), exit = new UnityEvent() } };
        var pond = WorldScene.Obj("Pond");
        pond.layer = WorldHeroParts.WaterLayer;
        pond.transform.position = new Vector3(80, 0, 0);
        var surface = pond.AddComponent<BoxCollider2D>();
        surface.isTrigger = true;
        surface.size = new Vector2(8, 3);

        // The thorns' damage numbers: each hit of their older damageable rises from above them on the in-game canvas.
        var canvas = WorldScene.Obj("IngameCanvas");
        canvas.tag = "IngameCanvas";
        var number = WorldScene.Prefab(prefabs, "DamageMeter");
        number.AddComponent<TMPro.TextMeshProUGUI>();
        var meter = number.AddComponent<DamageMeter>();
        WorldScene.Set(meter, "_distance", 1f);
        WorldScene.Set(meter, "_time", 0.5f);
        WorldScene.Set(meter, "_fadeRate", 0.1f);
        WorldScene.Set(meter, "_timeToDestroy", 0.8f);
        WorldScene.Set(meter, "_colors", new[] { Color.white, new Color(1, 1, 1, 0) });
        WorldScene.Set(meter, "_positiveColors", new[] { Color.green, new Color(0, 1, 0, 0) });
        // The thorns are rooted: no strike knocks them back (they have no knockback of their own).
        var thorns = GameObject.Find("Thorns");
        thorns.GetComponent<Unit>().KnockbackResistance = 1000;
        var meters = thorns.AddComponent<DamageMeterManager>();
        WorldScene.Set(meters, "_prefab", number);
        WorldScene.Set(meters, "_point", WorldScene.Obj("DamagePoint", thorns).transform);
        meters.transform.Find("DamagePoint").localPosition = new Vector3(0, 1.5f, 0);
        var damageable = thorns.GetComponent<Dravirel.Combat.Damageable>();
        damageable.onHit ??= new Dravirel.Combat.HitEvent();
        damageable.onHit.AddListener(meters.ShowDamage);
    }

    /// <summary>An effect holder: one step that plays its particle at once.</summary>
    static FXAggregator Fx(GameObject parent, string name)
    {
        var go = WorldScene.Obj(name, parent);
        var particle = go.AddComponent<ParticleSystem>();
        var fx = go.AddComponent<FXAggregator>();
        var step = new FXAggregable { OnFX = new UnityEvent() };
        step.OnFX.AddListener(particle.Play);
        fx.FXs.Add(step);
        return fx;
    }
}

/// <summary>The attack clips' curves on the hero's hitboxes (Unity keeps them in the clips): the named child's collider is
/// on while the clip's window lasts.</summary>
public class ClipHitboxes : MonoBehaviour
{
    public void HitboxOn(string box) => transform.Find(box).GetComponent<Collider2D>().enabled = true;

    public void HitboxOff(string box) => transform.Find(box).GetComponent<Collider2D>().enabled = false;
}
