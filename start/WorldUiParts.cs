using System.Linq;
using UnityEngine;
using Dravirel.Helpers;

/// <summary>Parts of the world scene's interface and its developers' tools: the in-game test runner (console RunTests,
/// RunSingleTest, ResolveTests) with the talent tests it runs on their test mob "milos"; the weapon-hit passive's prefab; the boss's health bar (a HUD
/// bar tagged BossHP that the forest boss's marker drives); the hero's soul that follows Veromus's purgatory portal; the clock's day wheel; and the damage meter that slides
/// in while an enemy is near the hero.</summary>
public static class WorldUiParts
{
    public static void Build(GameObject prefabs)
    {
        var runner = WorldScene.Obj("TestRunner");
        runner.AddComponent<Dravirel.Infra.TestRunner>();
        runner.AddComponent<Dravirel.Infra.TalentTests>();
        // Their test mob: the combat dummy's body with the burning that the tests stack on it.
        var god = Object.FindObjectOfType<GodSpawner>();
        var milos = Object.Instantiate(god.spawnerItems.First(s => s.name == "CombatDummy").prefab, prefabs.transform);
        milos.name = "Milos";
        milos.AddComponent<Dravirel.RPG.Burning>();
        god.spawnerItems.Add(new GodSpawnerItem { name = "milos", prefab = milos });

        // The live side of the weapon-hit affix passives (health or mana per combo hit), beside the attribute one.
        Object.FindObjectOfType<Dravirel.Passives.PassiveIndex>().passives.Add(new Dravirel.Passives.PassiveRegister
            { id = "weaponhit", prefab = WorldScene.Prefab(prefabs, "WeaponHitPassive", typeof(Dravirel.Passives.WeaponHitPassiveImplementation)) });

        var canvas = GameObject.Find("Canvas");
        var boss = WorldScene.Obj("BossHP", canvas);
        boss.tag = "BossHP";
        var bar = WorldScene.Obj("Bar", boss).AddComponent<Dravirel.UI.RPG.FloatingHealthBar>();
        bar.isBossBar = true;
        bar.mainBar = WorldScene.Obj("Main", bar.gameObject).AddComponent<UnityEngine.UI.Image>();
        bar.bgBar = WorldScene.Obj("Background", bar.gameObject).AddComponent<UnityEngine.UI.Image>();
        bar.shellMainBar = WorldScene.Obj("Shell", bar.gameObject).AddComponent<UnityEngine.UI.Image>();
        bar.shellBgBar = WorldScene.Obj("ShellBackground", bar.gameObject).AddComponent<UnityEngine.UI.Image>();
        bar.bossName = WorldScene.Obj("Name", bar.gameObject).AddComponent<TMPro.TextMeshProUGUI>();
        bar.gameObject.SetActive(false);
        var forest = Object.FindObjectOfType<Dravirel.Game.MistsOfNoyah>().entityDatabase.GlobalEntitiesList.First(e => e.prefab.name == "ForestBoss").prefab;
        forest.AddComponent<BossMarker>().bossName = "Mekhan";

        // Veromus's purgatory: the soul he draws out of each hero drifts to the purgatory's portal unless it is struck down.
        var soul = prefabs.transform.Find("HeroSoul").gameObject;
        soul.AddComponent<SpriteRenderer>();
        soul.AddComponent<Dravirel.RPG.Enemies.EnemyStats>();
        var soulHealth = soul.AddComponent<Dravirel.RPG.Enemies.EnemyHealth>();
        soulHealth.hpInitHandledOutside = true;
        soulHealth.baseMax = soulHealth._current = 100;
        soul.AddComponent<PXFeedbackPlayer>();
        soul.AddComponent<VE_PortalFollower>().PortalTag = "PurgatoryPoint";

        var clock = Object.FindObjectOfType<Dravirel.Time.UIController_Clock>().gameObject;
        WorldScene.Obj("Wheel", clock).AddComponent<WheelCycle>();

        var meter = WorldScene.Obj("DamageMeter", canvas).AddComponent<Dravirel.UI.Controllers.UIController_DamageTest>();
        meter.target = WorldScene.Obj("Panel", meter.gameObject);
        meter.target.AddComponent<RectTransform>();
        meter.target.SetActive(false);
        meter.dps = WorldScene.Obj("Text", meter.target).AddComponent<TMPro.TextMeshProUGUI>();
        meter.distance = 300;
        meter.animationTime = 0.3f;
        var sensor = WorldScene.Prefab(prefabs, "DamageMeterSensor").AddComponent<SensorToolkit.RangeSensor2D>();
        sensor.SensorRange = 12;
        sensor.DetectsOnLayers = 1 << WorldEnemies.EnemyLayer;
        meter.prefab = sensor.gameObject;
    }
}
