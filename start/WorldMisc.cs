using Cinemachine;
using Dravirel.Managers;
using Dravirel.MONGeneral.Camera;
using Dravirel.Plugins.Parallax;
using Dravirel.Rooms;
using Dravirel.UI.Navigation;
using Mirror.FizzySteam;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The world scene's remaining parts: the main camera (it shakes) and the hero's virtual camera with its
/// confiner managers, each room's parallax backdrop, the sound volumes, Veromus's playlist, the autosave icon, the
/// pause menu's host and dungeon parts, and the hero's networked name.</summary>
public static class WorldMisc
{
    public static void Build(GameObject hero)
    {
        var camera = WorldScene.Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 5;
        camera.AddComponent<CameraShake>();
        var cinemachine = WorldScene.Obj("HeroCinemachine");
        cinemachine.AddComponent<CinemachineVirtualCamera>();
        cinemachine.AddComponent<CinemachineConfiner>();
        cinemachine.AddComponent<ConfinerManager>();
        cinemachine.AddComponent<CameraConfinerManager>();

        // Each room carries its backdrop: it joins the camera while the hero is in the room.
        foreach (var room in Object.FindObjectOfType<RoomManager>().roomList.rooms)
        {
            var parallax = WorldScene.Obj("Parallax", room.prefab);
            parallax.AddComponent<DravirelParallaxManager>().roomid = room.id;
            var layer = WorldScene.Obj("Layer", parallax).AddComponent<DravirelParallax>();
            layer.parallaxEffectMultiplier = new Vector2(0.5f, 0.2f);
        }

        WorldScene.Obj("SoundManager").AddComponent<SoundManager>();
        // Feedbacks ask for the pad's rumble by message.
        WorldScene.Obj("Rumble").AddComponent<Dravirel.Utils.Rumble>();
        var music = Object.FindObjectOfType<AmbientSoundManager>();
        var playlist = music.gameObject.AddComponent<VeromusPlaylist>();
        playlist.verommusPhase1 = music.verommusPart1;
        playlist.verommusPhase2 = music.verommusPart2;

        var canvas = GameObject.Find("UI");
        var icon = WorldScene.Obj("AutoSaveIcon", canvas).AddComponent<Image>();
        icon.color = new Color(1, 1, 1, 0);
        icon.gameObject.AddComponent<AutoSaveIconHandler>().icon = icon;

        // The HUD's portrait shows the hero's face among the five.
        var portrait = WorldScene.Obj("Portrait", canvas).AddComponent<SelectObjectByHero>();
        foreach (var face in new[] { "Allure", "Lance", "Vylat", "Rhys", "Ninn" })
            typeof(SelectObjectByHero).GetField(face).SetValue(portrait, WorldScene.Obj(face, portrait.gameObject));

        Pause(Object.FindObjectOfType<GameMenusController>().pause.UIPrefab);
        Trap(hero);
    }

    public const int TrapLayer = 13;

    /// <summary>Spike traps, on their own layer, which the hero's hurt box meets: a few steps into the tutorial room (past
    /// its ladder), and in the witch's dungeon; the cigar (console FumarCigarin, or its buff) halves what traps take.</summary>
    static void Trap(GameObject hero)
    {
        WorldScene.Obj("Cigarin").AddComponent<Cigarin>();
        LayerMask.SetLayerName(TrapLayer, "Trap");
        hero.GetComponent<Dravirel.RPG.Hurtbox>().whatIsEnemy |= 1 << TrapLayer;
        Spikes("tutorial", 8);
        // The witch's dungeon holds more, which only its "extratrap" affix shows.
        var extra = Spikes("w1", 40);
        extra.AddComponent<SpriteRenderer>();
        extra.AddComponent<TrapDungeonDisabler>();
    }

    static GameObject Spikes(string room, float x)
    {
        var prefab = Object.FindObjectOfType<RoomManager>().roomList.rooms.Find(r => r.id == room).prefab;
        var trap = WorldScene.Obj("Spikes", prefab.transform.GetChild(0).gameObject);
        trap.layer = TrapLayer;
        trap.transform.localPosition = new Vector3(x, 0, 0);
        var box = trap.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(4, 3);
        trap.AddComponent<Dravirel.RPG.Trap>().damageBasedOnHealthPercentage = 10;
        return trap;
    }

    /// <summary>The boot scene's game manager, kept across scenes, with the five hero classes.</summary>
    public static void Boot()
    {
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        for (int i = 0; i < manager.heroClasses.Length; i++)
        {
            manager.heroClasses[i] = ScriptableObject.CreateInstance<HeroClass>();
            manager.heroClasses[i].name = ((GameManager.HeroClasses)i).ToString();
        }
    }

    /// <summary>The chunk world's hero camera lowers its view while the hero is off the ground; the respawn point; the
    /// HUD shows the hero's world coordinate.</summary>
    public static void Chunk(GameObject camera)
    {
        // The hero comes back where the network manager spawns it.
        WorldScene.Obj("RespawnPoint", GameObject.FindWithTag("NetworkManager")).AddComponent<Dravirel.Utils.RespawPoint>();
        var coord = WorldScene.Obj("Coord", GameObject.Find("HUD"));
        coord.AddComponent<Coord>().coord = coord.AddComponent<TextMeshProUGUI>();
        camera.AddComponent<CinemachineCameraOffset>();
        camera.AddComponent<CinemachineOffsetCorrection>().whatIsGround = 1;
    }

    /// <summary>The pause menu: the invite code of a Steam host (label, field, shown text, eye), and the button back to
    /// the current dungeon's entry; the checker beside the menu clears the code while the menu is shut.</summary>
    static void Pause(GameObject pause)
    {
        var handler = pause.AddComponent<PauseMenuHandler>();
        handler.label = WorldScene.Obj("InviteLabel", pause);
        handler.gameObject = WorldScene.Obj("InviteCode", pause);
        handler.text = WorldScene.Obj("Code", handler.gameObject).AddComponent<TMP_InputField>();
        handler.fakeText = WorldScene.Obj("Shown", handler.gameObject).AddComponent<TextMeshProUGUI>();
        handler.eye = WorldScene.Obj("Eye", handler.gameObject);
        handler.fade = handler.gameObject.AddComponent<CanvasGroup>();
        handler.steamManager = Object.FindObjectOfType<FizzySteamworks>();
        handler.dungeonEnter = WorldScene.Obj("DungeonEntrance", pause).AddComponent<Button>();
        handler.dungeonEnter.gameObject.AddComponent<Image>();

        var checker = WorldScene.Obj("PauseChecker", pause.transform.parent.gameObject).AddComponent<PauseChecker>();
        checker.pause = pause;
        checker.CodeButton = WorldScene.Obj("CodeButton", handler.gameObject);
        var copy = checker.CodeButton.AddComponent<CopyText>();
        copy.InputField = handler.text;
        checker.CodeButton.AddComponent<Button>().onClick.AddListener(copy.Copy);
        // Opening the menu selects its first button.
        pause.AddComponent<SelectObject>().obj = pause.transform.Find("Options").gameObject;
        checker.Texts = handler.label;
        checker.input = handler.text;
        checker.eye = handler.eye;
    }
}
