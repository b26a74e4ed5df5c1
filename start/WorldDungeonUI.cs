/*
 * Builds the dungeon interface at scene setup. It places a trigger tagged Dungeon, with RoomID
 * "witch", in the city room's content and widens the hero's interaction sensor to accept that tag.
 * It then builds the picker window (three difficulty toggles, four loot slots, a mythic panel with
 * three affixes), the entry and countdown views, the bosses' rank texts and the mythic clock. The
 * picker and entry views start inactive and are registered with GameMenusController by tag, so
 * they are shown through interaction menus. Setup needs a room list containing "city", a hero
 * whose InteractionDetector sensor is a RangeSensor2D, and an object named Canvas.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.Sensors;
using Dravirel.UI.Controllers;
using Dravirel.UI.Navigation;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The dungeons' windows: the witch dungeon's entrance in the city (tagged Dungeon, its RoomID the cluster),
/// whose interaction opens the picker (normal, heroic, mythic, its loots and affixes, Start); the entry window of
/// a dungeon under way; the bosses' ranks; the mythic run's clock.</summary>
public static class WorldDungeonUI
{
    public static void Build(GameObject prefabs, GameObject hero)
    {
        var rooms = Object.FindObjectOfType<RoomManager>();
        // Child 0 is the Content object that WorldData.Rooms creates under each room prefab.
        var city = rooms.roomList.rooms.First(r => r.id == "city").prefab.transform.GetChild(0).gameObject;
        var entrance = WorldScene.Obj("WitchDungeon", city);
        entrance.tag = "Dungeon";
        entrance.transform.localPosition = new Vector3(6f, 0f, 0f);
        entrance.AddComponent<BoxCollider2D>().isTrigger = true;
        entrance.AddComponent<RoomID>().ID = "witch";
        // The cast throws if the detector's sensor is any other sensor type.
        var sensor = (SensorToolkit.RangeSensor2D)hero.GetComponent<InteractionDetector>().sensor;
        // Concat keeps the tags already allowed and adds the entrance's tag.
        sensor.AllowedTags = sensor.AllowedTags.Concat(new[] { "Dungeon" }).ToArray();

        var canvas = GameObject.Find("Canvas");
        var menus = Object.FindObjectOfType<GameMenusController>();
        var go = WorldScene.Obj("Dungeon", canvas);
        var picker = go.AddComponent<UIController_Dungeon>();
        var window = WorldScene.Obj("Window", go);
        // Each toggle's recommendation text is handed back through out and stored straight into
        // the picker's field.
        picker.normal = Toggle(window, "Normal", out picker.normalRecommendation);
        picker.heroic = Toggle(window, "Heroic", out picker.heroicRecommendation);
        picker.mythic = Toggle(window, "Mythic", out picker.mythicRecommendation);
        picker.startButton = WorldScene.Obj("Start", window).AddComponent<Button>();
        // Four loot slots, each with an Image and a CanvasGroup for fading, added to the picker in
        // order.
        for (int i = 0; i < 4; i++)
        {
            var loot = WorldScene.Obj("Loot" + i, window).AddComponent<Visualizer_ItemScriptable>();
            loot.image = loot.gameObject.AddComponent<Image>();
            loot.fade = loot.gameObject.AddComponent<CanvasGroup>();
            picker.loots.Add(loot);
        }
        picker.myhticContainer = WorldScene.Obj("Mythic", window);
        var mythic = picker.myhticContainer;
        picker.key = WorldScene.Obj("Key", mythic).AddComponent<Image>();
        picker.tier = Text(mythic, "Tier");
        picker.plus2 = Text(mythic, "Plus2");
        picker.plus1 = Text(mythic, "Plus1");
        picker.minus1 = Text(mythic, "Minus1");
        picker.description = Text(mythic, "Description");
        // Three affix slots, built the same way as the loot slots.
        for (int i = 0; i < 3; i++)
        {
            var affix = WorldScene.Obj("Affix" + i, mythic).AddComponent<Visualizer_Affix>();
            affix.sprite = affix.gameObject.AddComponent<Image>();
            affix.fade = affix.gameObject.AddComponent<CanvasGroup>();
            picker.affixes.Add(affix);
        }
        // Both start hidden; the window is then used as the UIPrefab of the DungeonStart
        // interaction menu.
        mythic.SetActive(false);
        window.SetActive(false);
        menus.interactionMenus.Add(new InteractionMenu { id = "dungeonStart", tag = "DungeonStart", UIPrefab = window });

        // A dungeon under way: its countdown and the way in.
        var enter = WorldScene.Obj("Enter", go);
        picker.enterButton = WorldScene.Obj("Go", enter).AddComponent<Button>();
        picker.enterCounterObject = WorldScene.Obj("EnterCounter", go);
        picker.exitCounterObject = WorldScene.Obj("ExitCounter", go);
        picker.counterText = Text(go, "Counter");
        enter.SetActive(false);
        menus.interactionMenus.Add(new InteractionMenu { id = "dungeonEnter", tag = "DungeonEnter", UIPrefab = enter });

        // The bosses' ranks (their dungeon keys), and the clock of a mythic run.
        var bosses = WorldScene.Obj("Bosses", canvas).AddComponent<UIController_Bosses>();
        // Five rank texts, one per boss, all children of the Bosses object.
        bosses.forestRank = Text(bosses.gameObject, "Forest");
        bosses.iceRank = Text(bosses.gameObject, "Ice");
        bosses.oceanRank = Text(bosses.gameObject, "Ocean");
        bosses.hellRank = Text(bosses.gameObject, "Hell");
        bosses.veromusRank = Text(bosses.gameObject, "Veromus");
        var clock = WorldScene.Obj("MythicClock", canvas).AddComponent<UIController_Mythic>();
        clock.timer = Text(clock.gameObject, "Timer");
        clock.rank = Text(clock.gameObject, "Rank");
        clock.fade = clock.gameObject.AddComponent<CanvasGroup>();
    }

    /// <summary>
    /// Creates a Toggle on a new child of the given name and gives it a child text named
    /// Recommendation.
    /// </summary>
    static Toggle Toggle(GameObject parent, string name, out TextMeshProUGUI recommendation)
    {
        var toggle = WorldScene.Obj(name, parent).AddComponent<Toggle>();
        recommendation = Text(toggle.gameObject, "Recommendation");
        return toggle;
    }

    /// <summary>
    /// Each text is a TextMeshProUGUI on a new child named after it.
    /// </summary>
    static TextMeshProUGUI Text(GameObject parent, string name) => WorldScene.Obj(name, parent).AddComponent<TextMeshProUGUI>();
}
