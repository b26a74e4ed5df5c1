using System.Linq;
using Dravirel.DayCycle;
using Dravirel.MONGeneral;
using Dravirel.PowerSystem;
using Dravirel.Rooms;
using Dravirel.SpawnSystem;
using Dravirel.Time;
using MoreMountains.CorgiEngine;
using Mirror;
using Dravirel.UI.Navigation;
using Project.Game.UI.Controllers;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

/// <summary>The world's smaller room parts: the tutorial's checkpoint (passing it completes the tutorial), each room's spawn marker, the forest's moving platform and
/// appearing block (spawned with the room), the city's lanterns (hidden by day), the crystal chests' level locks, the diaries' reader;
/// beside the clock the time listener and the enemies' global power that grows each day; on the game object its
/// manager and the biome ambience.</summary>
public static class WorldCheckpoints
{
    public static void Build(GameObject prefabs, TimeCounter counter, DayCounter days)
    {
        var rooms = Object.FindObjectOfType<RoomManager>().roomList.rooms;
        RoomData Room(string id) => rooms.First(r => r.id == id).prefab.GetComponent<RoomData>();
        GameObject Content(string id) => Room(id).transform.GetChild(0).gameObject;

        Trigger("TutorialCheckPoint", Content("tutorial"), 20f).AddComponent<TutorialCheckPoint>();
        foreach (var room in rooms.Select(r => r.prefab.GetComponent<RoomData>()))
            foreach (var point in room.spawnPoints) point.gameObject.AddComponent<SpawnMarker>().room = room;

        var forest = Room("forest");
        var platform = WorldScene.Obj("PlatformSpawner", Content("forest")).AddComponent<NetworkMovingPlatform>();
        platform.transform.localPosition = new Vector3(12f, 2f, 0f);
        platform.prefab = WorldScene.Prefab(prefabs, "MovingPlatform", typeof(NetworkIdentity), typeof(BoxCollider2D), typeof(MovingPlatform));
        platform.prefab.layer = WorldEnemies.GroundLayer;
        platform.path.Add(WorldScene.Obj("End", platform.gameObject).transform);
        platform.path[0].localPosition = new Vector3(6f, 0f, 0f);
        var block = WorldScene.Obj("BlockSpawner", Content("forest")).AddComponent<NetworkAppearingBlock>();
        block.transform.localPosition = new Vector3(20f, 2f, 0f);
        block.prefab = WorldScene.Prefab(prefabs, "AppearingBlock", typeof(NetworkIdentity), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AppearDisappear));
        block.prefab.layer = WorldEnemies.GroundLayer;
        block.initialOffset = 0.5f;
        forest.Spawnnables.Add(platform);
        forest.Spawnnables.Add(block);

        for (int i = 0; i < 3; i++)
        {
            var lantern = WorldScene.Obj("Lantern" + i, Content("city"));
            lantern.transform.localPosition = new Vector3(-8f + 8f * i, 1f, 0f);
            lantern.AddComponent<SpriteRenderer>();
            var hider = lantern.AddComponent<ScenarioHider>();
            (hider.startHour, hider.endHour) = (new TimeData { Hours = 5 }, new TimeData { Hours = 18 });
        }
        // The chest after a won invasion opens its content to heroes of 10 levels per corruption level.
        for (int i = 1; i <= 5; i++)
        {
            var chest = prefabs.transform.Find("CrystalChest" + i).gameObject;
            var locker = chest.AddComponent<ChestLevelLocker>();
            (locker.chestObject, locker.minimumLevel) = (WorldScene.Obj("Chest", chest), 10 * (i - 1));
        }

        // Each game minute reaches the listener's timed actions; each day raises the enemies' power.
        var listener = counter.gameObject.AddComponent<TimeListener>();
        counter.onTimeChanged.AddListener(listener.ExecuteEvents);
        var power = counter.gameObject.AddComponent<GlobalPower>();
        (power.basePower, power.globalPower, power.perDayAtStart) = (100f, 100f, 2f);
        (power.forTier1, power.forTier2, power.forTier3, power.forTier4) = (25f, 50f, 75f, 100f);
        days.onDayPassed.AddListener(_ => power.NewDayCalculator());

        // The reader of diaries, beside the menus (it turns the papyrus page's pages while that menu is open).
        var page = Object.FindObjectOfType<GameMenusController>().papyrus.UIPrefab;
        var reader = WorldScene.Obj("PapyrusReader", page.transform.parent.gameObject).AddComponent<UIController_Papyrus>();
        reader.bg = page.AddComponent<Image>();
        TextMeshProUGUI Text(string name) => WorldScene.Obj(name, page).AddComponent<TextMeshProUGUI>();
        (reader.title, reader.content, reader.page) = (Text("Title"), Text("Content"), Text("Page"));

        var game = GameObject.FindWithTag("MistsOfNoyah");
        game.AddComponent<MistsOfNoyahGameManager>().forestBGS = ScriptableObject.CreateInstance<Track>();
        var ambient = game.AddComponent<BiomeAmbient>();
        (ambient.musicSource, ambient.ambientSource) = (game.AddComponent<AudioSource>(), game.AddComponent<AudioSource>());
    }

    static GameObject Trigger(string name, GameObject parent, float x)
    {
        var go = WorldScene.Obj(name, parent);
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(1f, 4f);
        return go;
    }
}
