using System.Linq;
using Dravirel.Rooms;
using SensorToolkit;
using TordeVel.GameObjectHandlers;
using UnityEngine;

/// <summary>Small parts of MONWorld's HUD and rooms: the HP bar's low-health pulse (the bar's fill crossing a quarter
/// plays or stops it), the city's clouds bobbing with the clock, the jungle's foliage drawn in random order, and the
/// forest's moving platform, whose later copy removes itself where an older one stands.</summary>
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

        var platform = prefabs.transform.Find("MovingPlatform").gameObject;
        var twin = platform.AddComponent<AntiDuplicate>();
        twin.id = "forest-platform";
        twin.sensor = WorldScene.Obj("TwinSensor", platform).AddComponent<RangeSensor2D>();
        twin.sensor.SensorRange = 0.5f;
    }
}
