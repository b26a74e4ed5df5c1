using Dravirel.MONGeneral.Movement;
using Dravirel.MONNetwork.Core;
using Dravirel.ProcSystem;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using Dravirel.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The hero's parts shared by every class (water and its air meter, the proc combo and the trinkets'
/// procs), and what the scene holds for them: a
/// pool of water in each room, left of the spawn point, grass on its floor, the footstep sounds, and the air meter that follows the hero while it is under.</summary>
public static class WorldHeroParts
{
    public const int WaterLayer = 4;

    /// <summary>The hero prefab's side, before the class variants are copied from it.</summary>
    public static void Hero(GameObject hero)
    {
        LayerMask.SetLayerName(WaterLayer, "Water");
        var liquids = hero.AddComponent<LiquidController>();
        liquids.airLoseRatio = 10;
        liquids.airUIPivot = WorldScene.Obj("AirPivot", hero).transform;
        liquids.airUIPivot.localPosition = new Vector3(0, 1.5f, 0);
        var detector = WorldScene.Obj("LiquidDetector", hero);
        var box = detector.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.5f, 0.5f);
        liquids.detector = detector.AddComponent<LiquidDetector>();
        liquids.detector.whatIsWater = 1 << WaterLayer;
        var feedbacks = hero.AddComponent<LiquidFeedbackPlayer>();
        feedbacks.controller = liquids;
        feedbacks.owner = hero.GetComponent<NoyahID>();
        Procs(hero);

        // Footsteps: a check under the feet finds the ground and its tag names the sound.
        var steps = hero.AddComponent<Dravirel.Character.Movement.Footsteps>();
        steps.stepCheck = WorldScene.Obj("StepCheck", hero).transform;
        steps.stepCheck.localPosition = new Vector3(0, -0.8f, 0);
        steps.groundCheckRadius = 0.2f;
        steps.whatIsGround = 1 << WorldEnemies.GroundLayer;
        steps.soundRate = 0.3f;
        steps.source = steps.stepCheck.gameObject.AddComponent<AudioSource>();
        WorldScene.Set(steps, "_sfxPoint", steps.stepCheck);
    }

    /// <summary>The proc combo (up, forward, attack) and the container of the trinkets' procs beside the talent
    /// tree: the fire trinket's proc shoots a fire bolt forward from a full proc meter.</summary>
    static void Procs(GameObject hero)
    {
        hero.AddComponent<ProcCombo>();
        var talents = hero.GetComponent<TalentManager>();
        var container = WorldScene.Obj("Procs", talents.tree.gameObject).AddComponent<ProcContainer>();
        talents.procContainer = container;
        foreach (var point in new[] { "front", "back", "up", "down", "middle" })
            typeof(ProcContainer).GetField(point).SetValue(container, WorldScene.Obj(point, container.gameObject).transform);
        container.front.localPosition = new Vector3(1f, 0.5f, 0);
        container.AnimationA = "Proc";
        var proc = WorldScene.Obj("FireTrinket", container.gameObject).AddComponent<ProcCreator>();
        proc.name = "fire_trinket";
        proc.point = ProcUniversals.Front;
        proc.status = BasedStatus.MagicAttack;
        proc.baseValue = 50;
        proc.statusPercentage = 100;
        proc.lvlBonus = AnimationCurve.Linear(1, 0, 50, 100);
        proc.castingTime = 0.2f;
        proc.type = ProcType.Bullet;
        proc.bulletType = BulletType.Normal;
        proc.bulletAmount = 1;
        proc.bulletSpeed = 500;
        proc.bulletDuration = 3;
        proc.bulletPrefab = WorldHeroClasses.Projectile(hero.transform.parent.gameObject, "FireBolt");
        var hitbox = proc.bulletPrefab.AddComponent<Hitbox>();
        hitbox.damage = new DamageSource { statusPercentage = 100, type = DamageType.Magic, intent = DamageIntent.Damage };
        hitbox.targets = 1 << WorldCombat.EnemyLayer;
        proc.bulletPrefab.AddComponent<Bullet>().projectileHit = WorldHeroClasses.Impact(hero.transform.parent.gameObject);
    }

    /// <summary>The scene's side.</summary>
    public static void Scene(GameObject prefabs)
    {
        foreach (var room in prefabs.GetComponentsInChildren<Dravirel.Rooms.RoomData>(true))
        {
            var water = WorldScene.Obj("Water", room.gameObject);
            water.layer = WaterLayer;
            water.tag = "Ocean";
            water.transform.localPosition = room.spawnPoints[0].transform.localPosition + new Vector3(-14f, 0.5f, 0);
            var pool = water.AddComponent<BoxCollider2D>();
            pool.isTrigger = true;
            pool.size = new Vector2(6f, 3f);
            // Every floor of the room (the room's, the enemies' and the gathering's, and its wide ground), so the steps find
            // the tag on any.
            foreach (var ground in room.GetComponentsInChildren<Transform>(true)) if (ground.name == "Floor" || ground.name == "Ground") ground.tag = "Grass";
        }
        var footsteps = WorldScene.Obj("FootstepsManager").AddComponent<MONScripts.Misc.FootstepsManager>();
        footsteps.grassSFX.Add(AudioClip.Create("GrassStep", 4410, 1, 44100, false));
        var air = WorldScene.Obj("AirUI", GameObject.Find("UI")).AddComponent<AirUI>();
        air.main = WorldScene.Obj("Air", air.gameObject).AddComponent<Image>();
    }
}
