using System.Globalization;
using System.Linq;
using Dravirel.FX;
using Dravirel.NoyahEvents;
using Dravirel.World;
using Mirror;
using UnityEngine;
using static Dravirel.DayCycle.DayPhases;

/// <summary>The chunk world's biome events: every biome holds the events of Assets/Data/biome-events.tsv ("none", "rain"
/// with its particle, each faction's attack and the full moon), each with its morning, afternoon and night lights and its
/// music and ambience; the hero's Tracker reads the biome under it, the event manager takes that biome's events (its
/// particles follow the main camera),
/// the biome ambience on the game object blends its three lights (ground, hero, parallax) and swaps its music by the day
/// phase, the sky's moon phases set the full moon, and the rain launcher (a networked object, waiting for the server) rolls
/// the rain each game minute.</summary>
public static class ChunkEvents
{
    public static void Build(Dravirel.Game.MistsOfNoyah game, GameObject hero, GameObject prefabs)
    {
        var events = ScriptableObject.CreateInstance<GlobalEventDatabase>();
        foreach (var row in WorldData.Table("biome-events.tsv"))
        {
            var e = ScriptableObject.CreateInstance<NoyahEvent>();
            e.eventKey = row["key"];
            DayPhaseConfig Phase(string phase) => new DayPhaseConfig { lights = new[] { Light(row, phase), Light(row, phase), Light(row, phase) } };
            (e.morning, e.afternoon, e.night) = (Phase("morning"), Phase("afternoon"), Phase("night"));
            (e.dayMusic, e.nightMusic) = (Clip(row["dayMusic"]), Clip(row["nightMusic"]));
            (e.dayAmbient, e.nightAmbient) = (Clip(row["dayAmbient"]), Clip(row["nightAmbient"]));
            if (row["particles"] != "") e.particles = WorldScene.Prefab(prefabs, row["particles"], typeof(ParticleSystem));
            events.list.Add(e);
        }
        var biomes = Object.FindObjectOfType<WorldMaker>().biomes;
        foreach (var biome in biomes)
            if (biome != null) biome.events = events;

        // The prefab's tracker holds the biome the hero starts in (the first), which the event manager reads at once.
        var tracker = hero.AddComponent<Tracker>();
        (tracker.onBiomeChange, tracker.biomeState) = (new BiomeChange(), biomes[0, 0]);
        // The unit's respawn event, which the event manager listens to (a serialized event, never null in a prefab).
        hero.GetComponent<Unit>().Respawned = new UnityEngine.Events.UnityEvent();
        WorldScene.Obj("NoyahEvents").AddComponent<EventManager>().camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        var ambient = game.gameObject.AddComponent<BiomeAmbient>();
        (ambient.musicSource, ambient.ambientSource) = (game.gameObject.AddComponent<AudioSource>(), game.gameObject.AddComponent<AudioSource>());
        game.lights = new[] { "GroundLight", "HeroLight", "ParallaxLight" }.Select(n => WorldScene.Obj(n, game.gameObject).AddComponent<Light>()).ToArray();

        // The sky's moon phases, below the (networked) time they read: each full moon sets its event at 18:00.
        WorldSky.Moons(WorldScene.Obj("Sky", Object.FindObjectOfType<Dravirel.Time.TimeCounter>().gameObject));

        var rain = WorldScene.Obj("RainLauncher");
        rain.SetActive(false);
        rain.AddComponent<NetworkIdentity>();
        rain.AddComponent<RainLauncher>();
    }

    static LightConfig Light(System.Collections.Generic.Dictionary<string, string> row, string phase)
    {
        ColorUtility.TryParseHtmlString(row[phase], out var color);
        return new LightConfig { color = color, intensity = float.Parse(row[phase + "Intensity"], CultureInfo.InvariantCulture) };
    }

    static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 2, 44100, false);
}
