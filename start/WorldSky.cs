using System.Globalization;
using System.Linq;
using Dravirel.DayCycle;
using Dravirel.FX;
using Dravirel.ReactiveUI;
using Dravirel.Rooms;
using Dravirel.Time;
using Dravirel.UI.Controllers;
using Dravirel.UI.Navigation;
using Dravirel.UI.Visualizers;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The clock and the sky of the world scene. They read the time counter, a networked scene object that wakes
/// when the host spawns it, so they stand below it and wake with it: the clock (hour, day, sun or moon), the hour label,
/// the day phases and their lights, the room lights that take each
/// room's colours (sky-rooms.tsv), the stars, the sun and moon crossing the sky, and the objects shown by day or by night;
/// the rain's launcher, the corruption window and the map page.</summary>
public static class WorldSky
{
    public static void Build(GameObject prefabs, TimeCounter counter, DayCounter days)
    {
        var sky = WorldScene.Obj("Sky", counter.gameObject);

        var clock = WorldScene.Obj("Clock", sky);
        var ui = clock.AddComponent<UIController_Clock>();
        ui.time = Text(clock, "Time");
        ui.day = Text(clock, "Day");
        ui.sunClock = WorldScene.Obj("Sun", clock);
        ui.moonClock = WorldScene.Obj("Moon", clock);
        var hour = WorldScene.Obj("Hour", clock);
        hour.AddComponent<Text>();
        hour.AddComponent<TimeClock>().timeCounter = counter;

        // The room lights: the hero's, the parallax's and the ground's.
        var colours = sky.AddComponent<RoomColorManager>();
        colours.player = Light(sky, "PlayerLight");
        colours.parallax = Light(sky, "ParallaxLight");
        colours.ground = Light(sky, "GroundLight");
        foreach (var row in WorldData.Table("sky-rooms.tsv"))
        {
            var color = ScriptableObject.CreateInstance<RoomColor>();
            RoomColorData Layer() => new RoomColorData { day = Colour(row["day"]), night = Colour(row["night"]), rain = Colour(row["rain"]), intensity = float.Parse(row["intensity"], CultureInfo.InvariantCulture) };
            (color.character, color.parallax, color.ground) = (Layer(), Layer(), Layer());
            Object.FindObjectOfType<RoomManager>().roomList.rooms.First(r => r.id == row["room"]).prefab.GetComponent<RoomData>().color = color;
        }

        var phases = sky.AddComponent<DayPhases>();
        phases.morning = Phase(Color.white);
        phases.afternoon = Phase(new Color(1f, 0.8f, 0.6f));
        phases.Night = Phase(new Color(0.3f, 0.3f, 0.6f));
        sky.AddComponent<LightsManager>();

        var stars = WorldScene.Obj("Stars", sky);
        stars.AddComponent<ParticleSystem>();
        stars.AddComponent<ParticleSystemRenderer>();
        stars.AddComponent<SkyStars>().smoothSpeed = 0.5f;

        // The sun and moon that cross the sky camera's view, and the lights they hold.
        var hourLight = sky.AddComponent<HourLight>();
        var camera = Object.FindObjectOfType<Camera>()?.transform ?? sky.transform;
        hourLight.sun = Body(sky, "SunBody", camera);
        hourLight.moon = Body(sky, "MoonBody", camera);
        (hourLight.sunLight, hourLight.sunMax) = (Light(hourLight.sun, "Light"), 1f);
        (hourLight.moonLight, hourLight.moonMax) = (Light(hourLight.moon, "Light"), 0.5f);

        // Things seen only by day or only by night.
        WorldScene.Obj("Butterflies", sky).AddComponent<DynamicTimeObject>().period = DynamicTimeObject.Period.Day;
        WorldScene.Obj("Fireflies", sky).AddComponent<DynamicTimeObject>().period = DynamicTimeObject.Period.Night;

        Map();
        Corruption();
        // Travel's end hands the camera back to its follow.
        Object.FindObjectOfType<RoomManager>().gameObject.AddComponent<RoomTraveler>();
        // The safe portal pair that a hero's portal summons opens (two portals, shown while in use).
        var door = WorldScene.Prefab(prefabs, "SafePortalDoor", typeof(NetworkIdentity), typeof(BoxCollider2D));
        WorldScene.Obj("Light", door);
        var safe = WorldScene.Prefab(null, "SafePortal", typeof(NetworkIdentity));
        safe.tag = "SafePortal";
        var portals = safe.AddComponent<Dravirel.Portals.NetworkPortalManager>();
        (portals.portal, portals.fade) = (door, WorldScene.Obj("Fade", GameObject.Find("Canvas")));
        portals.fade.SetActive(false);
    }

    /// <summary>The moon's phases (Assets/Data/sky-moons.tsv), the full one shown first; each full moon sets its event on the
    /// chunk world's hero, so they stand in that world's sky only (ChunkEvents.cs).</summary>
    public static void Moons(GameObject sky)
    {
        var moons = sky.AddComponent<MoonPhases>();
        moons.FullMoon = new UnityEngine.Events.UnityEvent();
        moons.moons = WorldData.Table("sky-moons.tsv").Select((row, i) =>
        {
            var moon = WorldScene.Obj(row["name"], sky);
            moon.SetActive(i == 3);
            return new MoonPhases.Moon { name = row["name"], moon = moon };
        }).ToList();
    }

    /// <summary>The corruption window: its bar, amount and daily figure, a container per thousand, and the source
    /// lines of its grid.</summary>
    static void Corruption()
    {
        var window = WorldScene.Obj("Corruption", GameObject.Find("Canvas"));
        var ui = window.AddComponent<UIController_Corruption>();
        ui.progressBar = WorldScene.Obj("Bar", window).AddComponent<Image>();
        ui.corruptionAmount = Text(window, "Amount");
        ui.corruptionTotal = Text(window, "Daily");
        ui.corruptionSourcesGrid = WorldScene.Obj("Sources", window);
        for (int i = 0; i < 3; i++)
        {
            var line = WorldScene.Obj("Source" + i, ui.corruptionSourcesGrid).AddComponent<Visualizer_CorruptionSource>();
            (line.description, line.amount) = (Text(line.gameObject, "Description"), Text(line.gameObject, "Amount"));
        }
        ui.corruptionContainers = Enumerable.Range(0, 6).Select(i => WorldScene.Obj("Level" + i, window)).ToList();
    }

    /// <summary>The map page (opened by the Map action): a card per room, the hero's mark on the card of the room
    /// the hero is in.</summary>
    static void Map()
    {
        var page = Object.FindObjectOfType<GameMenusController>().map.UIPrefab;
        var map = page.AddComponent<UIController_Map>();
        foreach (var room in Object.FindObjectOfType<RoomManager>().roomList.rooms)
        {
            var card = WorldScene.Obj(room.id, page).AddComponent<Visualizer_Map>();
            card.mapId = room.id;
            card.eventContainer = WorldScene.Obj("Events", card.gameObject);
            card.playerContainer = WorldScene.Obj("Player", card.gameObject);
            Text(card.gameObject, "Name").text = room.name;
            map.maps.Add(card);
        }
        map.player = WorldScene.Obj("Hero", page);
        map.player.AddComponent<Image>();
    }

    static GameObject Body(GameObject parent, string name, Transform camera)
    {
        var go = WorldScene.Obj(name, parent);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<CelestialBody>().cameraTransform = camera;
        return go;
    }

    static DayPhases.DayPhaseConfig Phase(Color color)
        => new DayPhases.DayPhaseConfig { lights = new[] { new LightConfig { color = color, intensity = 1f } } };

    static Light Light(GameObject parent, string name) => WorldScene.Obj(name, parent).AddComponent<Light>();

    static Color Colour(string html) => ColorUtility.TryParseHtmlString(html, out var c) ? c : Color.white;

    static TextMeshProUGUI Text(GameObject parent, string name) => WorldScene.Obj(name, parent).AddComponent<TextMeshProUGUI>();
}
