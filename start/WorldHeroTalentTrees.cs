/*
 * Builds every class's talents from the talents table and wires each talent to the objects it
 * needs on its hero, then adds the Hurricane trinket proc and the burning-souls parts to every
 * hero. For each row, Build makes the talent under the hero's tree, and then, in this order,
 * Values sets its numbers, Wire creates and links its hit boxes, sensors, projectiles and areas,
 * and Fx fills its remaining empty feedback and particle fields. The helpers Prefab, Area and Shot
 * read the static prefabs root, which only Build sets, so none of them may run before Build. Clip
 * adds animator states whose events call TalentClips on the hero to show and hide a hit box below
 * the tree.
 */
using System.Collections.Generic;
using Dravirel.MONNetwork;
using Dravirel.ProcSystem;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using MoreMountains.Feedbacks;
using SensorToolkit;
using UnityEngine;

/// <summary>Each class's own talents (Assets/Data/talents.tsv: the class, the window's id, the talent, its name and
/// the skill action it is cast with) under its tree, with the hit boxes, sensors, projectiles and areas they use:
/// Vylat's blood, Allure's fire, Lance's arcane, Rhys's holy and Ninn's water talents; and the trinket proc talent
/// Hurricane in every class's proc container.</summary>
public static class WorldHeroTalentTrees
{
    /// <summary>
    /// The root that every prefab made here is placed under; it is the parent of Vylat's object,
    /// set at the start of Build.
    /// </summary>
    static GameObject prefabs;

    public static void Build(MONNetworkManager manager)
    {
        prefabs = manager.Vylat.transform.parent.gameObject;
        // This call runs on Rhys before any table row is read.
        WorldCombat.Talents(manager.Rhys);
        // The table's hero column must be one of these five keys; the dictionary indexer throws on
        // any other name.
        var heroes = new Dictionary<string, GameObject> { ["Vylat"] = manager.Vylat, ["Allure"] = manager.Allure, ["Lance"] = manager.Lance, ["Rhys"] = manager.Rhys, ["Ninn"] = manager.Ninn };
        foreach (var row in WorldData.Table("talents.tsv"))
        {
            var hero = heroes[row["hero"]];
            var talentManager = hero.GetComponent<TalentManager>();
            // The type column must equal the class name of one entry in Types; the match is found
            // by exact name.
            var type = System.Array.Find(Types, t => t.Name == row["type"]);
            // The talent's object is a direct child of the tree and is named after its type, which
            // the path that Clip builds relies on.
            var talent = (Talent)WorldScene.Obj(row["type"], talentManager.tree.gameObject).AddComponent(type);
            talent.id = int.Parse(row["id"]);
            talent.name = row["name"];
            talent.talentManager = talentManager;
            // The input column goes into the class's actionName field, or into inputAction when
            // the class has no actionName; an empty column leaves both unchanged.
            if (row["input"].Length > 0) (type.GetField("actionName") ?? type.GetField("inputAction")).SetValue(talent, row["input"]);
            // Values runs before Wire because Wire reads table-set fields, such as BurningRush's
            // timing and WellSpring's counterLimit.
            Values(talent, row["values"]);
            Wire(talent, hero, talentManager);
            // Fx runs last, so it fills only the feedback and particle fields that Wire left
            // empty; BurningRush's CastFX is kept.
            Fx(talent);
        }
        // Hurricane reads the procContainer that WorldHeroParts gives each hero, so that container
        // must already exist.
        foreach (var hero in heroes.Values) Hurricane(hero);
        foreach (var hero in heroes.Values) WorldBurningSouls.Build(hero, prefabs);
    }

    /// <summary>
    /// The only talent classes the table may name; a class here that has no case in Wire still gets
    /// its values and its effects.
    /// </summary>
    static readonly System.Type[] Types = {
        typeof(SoulSteal), typeof(DrainHope), typeof(Hemorrhage), typeof(Transfusion), typeof(Desilusion), typeof(CalcifyingFrenzy), typeof(BloodPlague),
        typeof(SonicCut), typeof(Inferno), typeof(Combustion), typeof(TwinDragons), typeof(BurningRush), typeof(BurningTalent), typeof(Cremation), typeof(TrailOfFire), typeof(BurningAround),
        typeof(ArcaneRain), typeof(AstralShot), typeof(EyeThunderstorm), typeof(Detachment), typeof(ArcaneBalance), typeof(Amplification), typeof(StaticSeal),
        typeof(Consecration), typeof(Judgment), typeof(DivineStar), typeof(Devotion), typeof(Splendor), typeof(IndestructibleSpirit),
        typeof(HydroBlast), typeof(WaterShield), typeof(WaterElemental), typeof(Tsunami), typeof(WellSpring), typeof(AquaticObsession), typeof(OceanPact) };

    static void Wire(Talent talent, GameObject hero, TalentManager manager)
    {
        var go = talent.gameObject;
        // Pattern matching on the talent's runtime type; talents with no case get nothing from
        // this method.
        switch (talent)
        {
            // Vylat
            case SoulSteal t:
                // Its speed is the rush's time in seconds (a tween's duration): the dash within the cast's half second.
                (t.spawnPoint, t.vylatObject, t.groundLayer, t.speed) = (hero.transform, hero, 1 << WorldEnemies.GroundLayer, 0.3f);
                // Two separate 2-unit boxes, each with its own damage calculator and each shown by
                // its own half-second animator state below.
                t.hitbox1 = Box(go, "Hitbox1", 2f, typeof(SoulStealCalculator));
                t.hitbox2 = Box(go, "Hitbox2", 2f, typeof(SoulStealCalculator));
                Clip(hero, "Skill8", 0.5f, t.hitbox1);
                Clip(hero, "Skill9", 0.5f, t.hitbox2);
                break;
            case DrainHope t:
                t.hitbox = Box(go, "Hitbox", 3f);
                // Prefab places these under the shared prefabs root, not under the talent.
                t.drainParticle = Prefab("DrainParticle").AddComponent<FollowParticle>();
                t.impact = Prefab("DrainImpact", typeof(MMFeedbacks)).AddComponent<MoreMountains.FeedbacksForThirdParty.MMFeedbackPlayAMPSFX>();
                break;
            case Hemorrhage t: t.hitbox = Box(go, "Hitbox", 3f); break;
            case Transfusion t:
                t.area = Area("TransfusionArea", 3f, "transfusion");
                t.drainParticle = Prefab("TransfusionParticle").AddComponent<FollowParticle>();
                t.drainPosition = hero.transform;
                break;
            case Desilusion t:
                t.stunSensor = Sensor(go, "StunSensor", 4f);
                (manager.stunFx, manager.bloodShell) = (go.AddComponent<MMFeedbacks>(), go.AddComponent<ParticleSystem>());
                break;
            // Allure
            case SonicCut t:
                t.castPoint = Point(hero, 0.5f);
                t.bullet = Shot("SonicCutSlash", "sonic-cut", typeof(SonicCutCalculator));
                t.bullet2 = Shot("SonicCutMaximized", "sonic-cut", typeof(SonicCutMaximizedCalculator));
                (t.holdStartAudio, t.holdLoopAudio) = (go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>());
                break;
            case Inferno t:
                (t.castPoint, t.castPoint2) = (Point(hero, 0.3f), Point(hero, 0.3f, -1f));
                t.bullet = Shot("InfernoWave", "inferno");
                break;
            case Combustion t:
                t.area = Area("CombustionArea", 3f, "combustion");
                t.groundArea = Area("CombustionGround", 3f, "combustion");
                break;
            case TwinDragons t:
                // One box is stored in both fields.
                t.hitbox = t._hitbox = Box(go, "Hitbox", 3f);
                Clip(hero, "SkillUlt", 2f, t.hitbox);
                break;
            case BurningRush t:
                (t.character, t.hitbox) = (hero.transform, Box(go, "Hitbox", 1.5f, typeof(BurningRushCalculator)));
                // Its cast feedbacks, played as the dash starts: the box on, and off again once the dash's time is up.
                t.CastFX = WorldScene.Obj("CastFX", go).AddComponent<MMFeedbacks>();
                // Two set-active feedbacks on the same player: at delay 0 the box turns on, and at
                // timing it turns off, so a timing of 0.4 keeps the box live for the first 0.4 s
                // after CastFX plays.
                foreach (var (delay, state) in new[] { (0f, MMFeedbackSetActive.PossibleStates.Active), (t.timing, MMFeedbackSetActive.PossibleStates.Inactive) })
                {
                    var set = t.CastFX.gameObject.AddComponent<MMFeedbackSetActive>();
                    (set.TargetGameObject, set.InitialDelay, set.SetStateOnPlay, set.StateOnPlay) = (t.hitbox.gameObject, delay, true, state);
                }
                break;
            case TrailOfFire t:
                // The collider goes into a private field by name, because the talent exposes no
                // public field for it.
                WorldScene.Set(t, "_hitboxCollider", Box(go, "Hitbox", 1.5f, typeof(TrailOfFireCalculator)).GetComponent<Collider2D>());
                // This undoes Box's SetActive(false) for this box alone, so the trail's box starts
                // out live.
                t.GetComponentInChildren<Hitbox>(true).gameObject.SetActive(true);
                break;
            case BurningAround t: t.sensor = Sensor(go, "Sensor", 5f); break;
            // Lance
            case ArcaneRain t: (t.castPoint, t.bullet) = (Point(hero, 6f), Shot("ArcaneRainBolt", "arcane-rain")); break;
            case AstralShot t: t.area = Box(go, "Area", 4f); break;
            case EyeThunderstorm t:
                // A radius of 0 makes Box add no circle, skip its trigger step and leave the box
                // off the hero's hit-box list; the lines below add a 6×3 trigger box and an AOE in
                // place of these.
                t.hitbox = Box(go, "Hitbox", 0f);
                t.collider = t.hitbox.gameObject.AddComponent<BoxCollider2D>();
                t.collider.isTrigger = true;
                t.collider.size = new Vector2(6, 3);
                t.aoe = t.hitbox.gameObject.AddComponent<AOE>();
                (t.aoe.skillName, t.aoe.useLeanPool, t.aoe.despawn, t.aoe.AOEHit) = ("eye-thunderstorm", false, false, WorldHeroClasses.Impact(prefabs));
                t.stunSensor = Sensor(go, "StunSensor", 3f);
                break;
            case Detachment t:
                (t.castPoint, t.bullet) = (Point(hero, 0.5f), Shot("DetachmentShot", "detachment"));
                t.stunSensor = Sensor(go, "StunSensor", 3f);
                // The manager keeps a reference to this talent; DivineStar, HydroBlast,
                // WaterElemental and StaticSeal are registered the same way.
                manager.detachment = t;
                break;
            case StaticSeal t: (t.staticSealAOE, manager.staticSeal) = (Area("StaticSealArea", 2f, "static-seal"), t); break;
            // Rhys
            case Consecration t:
                t.area = Area("ConsecrationArea", 4f, "consecration");
                // The area prefab's own AOE and Hitbox, which Area made, are handed to
                // ConsecrationArea, together with two 4-unit sensors.
                var consecration = t.area.AddComponent<ConsecrationArea>();
                consecration.mainAOE = t.area.GetComponent<AOE>();
                consecration.devotionSensor = Sensor(t.area, "DevotionSensor", 4f);
                WorldScene.Set(consecration, "_hitbox", t.area.GetComponent<Hitbox>());
                WorldScene.Set(consecration, "_sensor", Sensor(t.area, "Sensor", 4f));
                consecration.devotionHealAOE = Area("DevotionHeal", 4f, "devotion").GetComponent<AOE>();
                // With worldPositionStays set to false, the heal area keeps its local placement
                // and moves with the consecration area.
                consecration.devotionHealAOE.transform.SetParent(t.area.transform, false);
                consecration.devotionHealAOE.GetComponent<Hitbox>().damage.intent = DamageIntent.Healing;
                break;
            // The assignment yields the area, so JudgmentArea is added to the same prefab that the
            // talent holds.
            case Judgment t: (t.area = Area("JudgmentArea", 3f, "judgment")).AddComponent<JudgmentArea>(); break;
            case DivineStar t:
                t.castPoint = Point(hero, 0.5f);
                t.bullet = Star("DivineStarShot", false, hero);
                t.replicaBullet = Star("DivineStarReplica", true, hero);
                manager.divineStar = t;
                break;
            // Ninn
            case HydroBlast t:
                (t.castPoint, t.summon1Position, t.summon2Position) = (Point(hero, 0.5f), Point(hero, 2f, -1f), Point(hero, 2f));
                t.bullet = Shot("HydroBlastOrb", "hydro-blast");
                t.aoeArea = Area("HydroBlastArea", 3f, "hydro-blast");
                manager.hydroBlast = t;
                break;
            case WaterShield t:
                // One ally sensor, which sees heroes tagged Player, serves both as the talent's
                // proximity sensor and as the manager's water-shield area.
                t.proximitySensor = manager.waterShieldArea = Sensor(go, "Allies", 5f, true);
                (manager.shieldParticle, manager.cureParticle) = (WorldScene.Obj("WaterShell", hero), Prefab("WaterCure", typeof(ParticleSystem), typeof(AudioSource)));
                break;
            case WaterElemental t:
                (t.target, t.followingPoint) = (hero.transform, Point(hero, 1f, -1f));
                t.summonDetector = Sensor(go, "SummonDetector", 10f);
                manager.waterElemental = t;
                break;
            case Tsunami t:
                t.spawnPoint = Point(hero, 0f);
                t.area = Area("TsunamiWave", 4f, "tsunami");
                t.areaMax = Area("TsunamiWaveMax", 6f, "tsunami");
                // Both wave prefabs get their own TsunamiArea with a 4-unit sensor, including the
                // 6-unit max wave.
                foreach (var area in new[] { t.area, t.areaMax }) area.AddComponent<TsunamiArea>().sensor = Sensor(area, "Sensor", 4f);
                break;
            case WellSpring t:
                t.bullet = Shot("WellSpringShard", "wellspring");
                t.wellSpringCounter = WorldScene.Obj("WellSpringCounter", hero);
                var shards = WorldScene.Obj("Shards", t.wellSpringCounter);
                // One child per counter slot, for example Shard0 to Shard2 when counterLimit is 3;
                // counterLimit comes from the table through Values.
                for (int i = 0; i < t.counterLimit; i++) WorldScene.Obj("Shard" + i, shards);
                t.wellSpringCounter.AddComponent<WellSpringCounter>().shards = shards;
                // The counter stays hidden until the talent shows it.
                t.wellSpringCounter.SetActive(false);
                break;
            // This reads the elemental that the WaterElemental case stored, so that row must come
            // before OceanPact's row for the same hero.
            case OceanPact t: t.elemental = manager.waterElemental; break;
        }
    }

    /// <summary>The values the talent's prefab holds (the table's last column): `field=number`, or for a curve
    /// `field=level:value,level:value`.</summary>
    static void Values(Talent talent, string values)
    {
        // Entries are separated by spaces, and repeated spaces are ignored; an empty column sets
        // nothing.
        foreach (var pair in values.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            // The name before '=' must be a public field of the talent's class, because GetField
            // with only a name finds public fields only.
            var (field, value) = (talent.GetType().GetField(pair.Split('=')[0]), pair.Split('=')[1]);
            // A curve value such as 1:0,50:100 becomes keyframes (1,0) and (50,100); any other
            // value is converted with the invariant culture, so 0.5 reads the same in every
            // locale.
            field.SetValue(talent, field.FieldType == typeof(AnimationCurve)
                ? new AnimationCurve(System.Array.ConvertAll(value.Split(','), k => new Keyframe(WorldHero.Number(k.Split(':')[0]), WorldHero.Number(k.Split(':')[1]))))
                : System.Convert.ChangeType(value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>The clip of a talent's animator bool (a state entered from any state while it is on): Unity animates the
    /// box's active flag, here the clip's events show the box for the middle of its length.</summary>
    static void Clip(GameObject hero, string parameter, float length, Hitbox box)
    {
        var controller = hero.GetComponent<Animator>().runtimeAnimatorController;
        // A bool parameter and a state of the given length, both named after the parameter.
        controller.AddParameter(parameter, AnimatorControllerParameterType.Bool);
        controller.AddState(parameter, length, false);
        // A transition from any state (null) while the bool is on, and a transition back to idle
        // once it is off, both with zero duration.
        controller.AddTransition(null, parameter, false, 0f, (parameter, AnimatorConditionMode.If, 0f));
        controller.AddTransition(parameter, "idle", false, 0f, (parameter, AnimatorConditionMode.IfNot, 0f));
        // The path is the talent's name and then the box's name, for example SoulSteal/Hitbox1,
        // resolved relative to the tree by TalentClips.
        var path = box.transform.parent.name + "/" + box.gameObject.name;
        // Events at 0.1 and 0.9 call Show and Hide with that path.
        controller.AddEvent(parameter, 0.1f, nameof(TalentClips.Show), path);
        controller.AddEvent(parameter, 0.9f, nameof(TalentClips.Hide), path);
        // Only one TalentClips is added per hero, however many clips are built.
        if (hero.GetComponent<TalentClips>() == null) hero.AddComponent<TalentClips>();
    }

    /// <summary>The trinket proc Hurricane beside the fire trinket's: a bolt, and a stronger one from a full meter.</summary>
    static void Hurricane(GameObject hero)
    {
        var container = hero.GetComponent<TalentManager>().procContainer;
        var proc = WorldScene.Obj("HurricaneProc", container.gameObject).AddComponent<HurricaneProc>();
        (proc.id, proc.name, proc.castPoint) = (20, "hurricane_trinket", container.front);
        // Both bolts use the same calculator and differ only in their prefab.
        proc.bullet = Shot("HurricaneBolt", "hurricane", typeof(HurricaneProcCalculator));
        proc.bulletMaximized = Shot("HurricaneBoltMax", "hurricane", typeof(HurricaneProcCalculator));
        Fx(proc);
    }

    /// <summary>The feedbacks, particles and sounds the inspector gives a talent: one each, on the talent.</summary>
    static void Fx(Component c)
    {
        // Only fields whose type is exactly MMFeedbacks or ParticleSystem and whose value is empty
        // get a new child, named after the field, that holds that component.
        foreach (var field in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            if ((field.FieldType == typeof(MMFeedbacks) || field.FieldType == typeof(ParticleSystem)) && field.GetValue(c) == null)
                field.SetValue(c, WorldScene.Obj(field.Name, c.gameObject).AddComponent(field.FieldType));
    }

    static GameObject Prefab(string name, params System.Type[] components) => WorldScene.Prefab(prefabs, name, components);

    /// <summary>
    /// Each call makes a new CastPoint child of the hero; x defaults to 1, so Point(hero, 2f, -1f)
    /// sits at (-1, 2, 0).
    /// </summary>
    static Transform Point(GameObject hero, float y, float x = 1f)
    {
        var point = WorldScene.Obj("CastPoint", hero);
        point.transform.localPosition = new Vector3(x, y, 0);
        return point.transform;
    }

    /// <summary>A hit box the talent turns on while it strikes: a trigger circle that hits enemies, in the list of the
    /// hero's hit boxes (one with no radius is an AOE's, which adds it at each cast).</summary>
    static Hitbox Box(GameObject parent, string name, float radius, System.Type calculator = null)
    {
        var go = WorldScene.Obj(name, parent);
        // The hero's HitboxManager is looked up among the parent's ancestors, inactive ones
        // included; when there is none, the box is simply not listed.
        var boxes = parent.GetComponentInParent<HitboxManager>(true);
        if (radius > 0) go.AddComponent<CircleCollider2D>().radius = radius;
        if (go.GetComponent<Collider2D>() != null) go.GetComponent<Collider2D>().isTrigger = true;
        var hitbox = go.AddComponent<Hitbox>();
        hitbox.damage = new DamageSource { statusPercentage = 100, type = DamageType.Magic, intent = DamageIntent.Damage };
        hitbox.targets = 1 << WorldCombat.EnemyLayer;
        if (calculator != null) go.AddComponent(calculator);
        // Listed under the parent's name followed by the box's name, for example SoulStealHitbox1;
        // boxes with no radius are left out.
        if (boxes != null && radius > 0) boxes.hitboxes.Add(new HitboxData { name = parent.name + name, internalName = parent.name + name, hitbox = hitbox });
        // Every box starts off, and the talent, its clip events or its feedbacks turn it on.
        go.SetActive(false);
        return hitbox;
    }

    /// <summary>An area prefab a talent leaves: a trigger circle that hits enemies, cast by its AOE, its hit box live
    /// while the area stands (as the talents that set the time give it their area's duration).</summary>
    static GameObject Area(string name, float radius, string skill)
    {
        var go = Prefab(name);
        go.AddComponent<CircleCollider2D>().radius = radius;
        go.GetComponent<Collider2D>().isTrigger = true;
        var hitbox = go.AddComponent<Hitbox>();
        hitbox.damage = new DamageSource { statusPercentage = 100, type = DamageType.Magic, intent = DamageIntent.Damage };
        hitbox.targets = 1 << WorldCombat.EnemyLayer;
        var aoe = go.AddComponent<AOE>();
        (aoe.skillName, aoe.timeActive, aoe.hitboxTimeActive, aoe.AOEHit) = (skill, 3f, 3f, WorldHeroClasses.Impact(prefabs));
        return go;
    }

    /// <summary>A projectile prefab a talent launches: a flying trigger that hits enemies, with its impact.</summary>
    static GameObject Shot(string name, string skill, System.Type calculator = null)
    {
        var shot = WorldHeroClasses.Projectile(prefabs, name);
        var hitbox = shot.AddComponent<Hitbox>();
        hitbox.damage = new DamageSource { statusPercentage = 100, type = DamageType.Magic, intent = DamageIntent.Damage };
        hitbox.targets = 1 << WorldCombat.EnemyLayer;
        var bullet = shot.AddComponent<Bullet>();
        (bullet.skillName, bullet.speed, bullet.projectileHit) = (skill, 500, WorldHeroClasses.Impact(prefabs));
        if (calculator != null) shot.AddComponent(calculator);
        return shot;
    }

    /// <summary>Divine Star's star: its damage box and, beside it, the box that heals the allies (the heroes) it passes,
    /// launched with it as its secondary hit box.</summary>
    static GameObject Star(string name, bool replica, GameObject hero)
    {
        var star = Shot(name, "divine-star");
        var projectile = star.AddComponent<DivineStarProjectile>();
        projectile.replicaBullet = replica;
        projectile.mainHitbox = star.GetComponent<Hitbox>();
        // A 1-unit box that heals, aimed at the hero's own layer instead of the enemy layer.
        projectile.healHitbox = Box(star, "Heal", 1f);
        projectile.healHitbox.damage.intent = DamageIntent.Healing;
        projectile.healHitbox.targets = 1 << hero.layer;
        // As a secondary hit box, the heal box is carried with the star when it is launched.
        star.GetComponent<Bullet>()._secondaryHitboxes.Add(projectile.healHitbox);
        // This undoes Box's SetActive(false), so the heal box is live from the launch.
        projectile.healHitbox.gameObject.SetActive(true);
        return star;
    }

    /// <summary>A sensor below the talent that sees enemies (or, for allies, the heroes) within its range.</summary>
    static RangeSensor2D Sensor(GameObject parent, string name, float range, bool allies = false)
    {
        var sensor = WorldScene.Obj(name, parent).AddComponent<RangeSensor2D>();
        sensor.SensorRange = range;
        // An ally sensor watches every layer except the enemy layer and also needs the Player tag;
        // an enemy sensor watches the enemy layer only.
        sensor.DetectsOnLayers = allies ? ~(1 << WorldCombat.EnemyLayer) : 1 << WorldCombat.EnemyLayer;
        if (allies) (sensor.EnableTagFilter, sensor.AllowedTags) = (true, new[] { "Player" });
        return sensor;
    }
}

/// <summary>The talent clips' curves on the hero: a box below the talent tree shown and hidden by its clip's events.</summary>
public class TalentClips : MonoBehaviour
{
    /// <summary>
    /// The path is found relative to the hero's tree on every call, including an inactive tree.
    /// </summary>
    public void Show(string box) => GetComponentInChildren<TalentTree>(true).transform.Find(box).gameObject.SetActive(true);

    public void Hide(string box) => GetComponentInChildren<TalentTree>(true).transform.Find(box).gameObject.SetActive(false);
}
