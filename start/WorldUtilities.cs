using System.Linq;
using Dravirel.Rooms;
using SensorToolkit;
using TordeVel.GameObjectHandlers;
using UnityEngine;

/// <summary>Small parts of MONWorld's HUD and rooms: the HP bar's low-health pulse (the bar's fill crossing a quarter
/// plays or stops it), the city's clouds bobbing with the clock, the jungle's foliage drawn in random order, and the
/// forest's moving platform, whose later copy removes itself where an older one stands; the map's path line.</summary>
public static class WorldUtilities
{
    public static void Build(GameObject prefabs)
    {
        // Below a quarter of its HP the hero's bar pulses; back above, it stops.
        var bar = Object.FindObjectOfType<HPMPUIManager>().hpProgressBar;
        var pulse = WorldScene.Obj("LowHealth", bar.transform.parent.gameObject).AddComponent<OneShotAnimation>();
        pulse.animator = pulse.gameObject.AddComponent<Animator>();
        (pulse.animatorParameter, pulse.isAnimatorParameterBoolean) = ("Pulse", true);
        var watch = bar.gameObject.AddComponent<ProgressBarResponsive>();
        (watch.image, watch.value) = (bar, 0.25f);
        watch.enter.AddListener(() => pulse.PlayAnimation(false));
        watch.exit.AddListener(() => pulse.PlayAnimation(true));

        var rooms = Object.FindObjectOfType<RoomManager>().roomList.rooms;
        GameObject Content(string id) => rooms.First(r => r.id == id).prefab.transform.GetChild(0).gameObject;
        for (int i = 0; i < 2; i++)
        {
            var cloud = WorldScene.Obj("Cloud" + i, Content("city"));
            cloud.transform.localPosition = new Vector3(-20f + 30f * i, 12f, 0f);
            cloud.AddComponent<SpriteRenderer>();
            var wave = cloud.AddComponent<WaveObject>();
            (wave.amplitude, wave.speed) = (0.5f, 1f + i);
        }
        for (int i = 0; i < 3; i++)
        {
            var leaf = WorldScene.Obj("Foliage" + i, Content("j1"));
            leaf.transform.localPosition = new Vector3(-10f + 10f * i, 0f, 0f);
            leaf.AddComponent<SpriteRenderer>();
            leaf.AddComponent<LayerSorter>();
        }

        // The map's path from the tutorial's card to the city's (the tutorial's exit leads to the city): the cards laid
        // out in the map's order, the line drawn between them through the main camera on the map's canvas.
        var map = Object.FindObjectOfType<Dravirel.UI.Navigation.GameMenusController>().map.UIPrefab.transform;
        var cards = map.GetComponentsInChildren<Dravirel.UI.Visualizers.Visualizer_Map>(true);
        for (int i = 0; i < cards.Length; i++) cards[i].transform.localPosition = new Vector3(120f * i, 0f, 0f);
        var path = WorldScene.Obj("TutorialPath", map.gameObject);
        path.AddComponent<RectTransform>();
        var line = path.AddComponent<CanvasLineRenderer>();
        (line.startReference, line.endReference) = (map.Find("tutorial").gameObject, map.Find("city").gameObject);
        (line.canvasRect, line.width) = (new Vector2(1920f, 1080f), 4f);

        var platform = prefabs.transform.Find("MovingPlatform").gameObject;
        var twin = platform.AddComponent<AntiDuplicate>();
        twin.id = "forest-platform";
        twin.sensor = WorldScene.Obj("TwinSensor", platform).AddComponent<RangeSensor2D>();
        twin.sensor.SensorRange = 0.5f;
    }
}
