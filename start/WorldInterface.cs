/*
 * Builds the world scene's whole interface at run time by creating named objects and wiring
 * components onto them, with Build as the single entry point. Build fills the menus controller
 * first, because Controls, LanguageSetter, Chat and the death and credits screens hang their
 * children on the panels that the controller's menus hold. Input maps and biome tracks come from
 * two tab-separated files under the game's Data folder, read once per build. Small factories
 * (Panel, Button, Text, Random, Blank, Looper) keep the repeated object set-up in one place.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravirel.Rooms;
using Dravirel.SpawnSystem;
using Doozy.Engine.UI.Input;
using Dravirel.GameInput;
using Dravirel.RPG;
using Rewired;
using Dravirel.UI;
using Dravirel.UI.Controllers;
using Dravirel.UI.Visualizers;
using Dravirel.UI.Structures;
using Dravirel.UI.Navigation;
using Dravirel.UI.Tooltips;
using Mirror;
using Project.Game.UI.Controllers;
using TMPro;
using TordeVel.DataBinding.UI;
using TordeVel.Internationalization;
using Dravirel.UI.DataBinding.Contexts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>The world scene's interface: the debug tool server, the languages, the menus and their controller (pause,
/// options with controls and language, profile, credits, death and game-over screens), the input maps and icons, the
/// chat, the system notice, and the biome music and ambience.</summary>
public static class WorldInterface
{
    /// <summary>
    /// Expects the hero object and a parent for created prefabs; later steps look up the scene's
    /// RoomManager, TimeCounter and network manager, so those should already exist.
    /// </summary>
    public static void Build(GameObject prefabs, GameObject hero)
    {
        // The chat names the local hero; the hero prefab carries it (added once, whoever adds it first).
        if (hero.GetComponent<Hero>() == null) hero.AddComponent<Hero>().heroes = Heroes.Vylat;

        // The testers' tool server on the loopback port.
        WorldScene.Obj("ToolManager").AddComponent<ToolManager>();

        // Languages: English loads at the start; the options menu switches and remembers the choice.
        WorldScene.Obj("IntlStart").AddComponent<IntlStart>();
        // Every screen below is parented under this object, so the canvas lays them all out.
        var canvas = WorldScene.Obj("UI");
        var events = WorldScene.Obj("EventSystem");
        // An EventSystem with a StandaloneInputModule is what lets the UGUI buttons made below
        // receive clicks and navigation.
        events.AddComponent<EventSystem>();
        events.AddComponent<StandaloneInputModule>();
        WorldScene.Obj("ConsoleStun").AddComponent<ConsoleStun>();
        // Built only when no item tooltip exists yet, so a scene whose item screens already made
        // one keeps that one.
        if (Object.FindObjectOfType<Tooltip_Item>() == null) TooltipItem(canvas);

        var menus = WorldScene.Obj("Menus", canvas);
        // One menus controller for the scene: the item screens may have made it already.
        var controller = Object.FindObjectOfType<GameMenusController>() ?? menus.AddComponent<GameMenusController>();
        // A freshly added controller can hold null lists, and the Add calls below need real ones.
        if (controller.gameMenus == null) controller.gameMenus = new List<GameMenu>();
        if (controller.interactionMenus == null) controller.interactionMenus = new List<InteractionMenu>();
        // Each menu id is the lowercased name ("Inventory" becomes "inventory"), while inputAction
        // keeps the original casing, so the input action must be named exactly "Inventory",
        // "Profile" or "Bestiary".
        foreach (var name in new[] { "Inventory", "Profile", "Bestiary" })
            controller.gameMenus.Add(new GameMenu { id = name.ToLowerInvariant(), inputAction = name, UIPrefab = Panel(menus, name) });
        // List.Find returns the first match, so if the item screens had already added a "profile"
        // menu, that earlier page is the one filled here.
        Profile(controller.gameMenus.Find(m => m.id == "profile").UIPrefab, prefabs);
        // These ids are the strings that controller.Enable takes; the pause buttons below use
        // "options" and "credits", so renaming an id means updating those calls too.
        controller.pause = Random(menus, "pause", "Pause");
        controller.options = Random(menus, "options", "Options");
        controller.map = Random(menus, "map", "Map");
        controller.death = Random(menus, "death", "Death");
        controller.papyrus = Random(menus, "papyrus", "Papyrus");
        controller.credits = Random(menus, "credits", "Credits");
        controller.chat = Random(menus, "chat", "ChatInput");

        Text(controller.pause.UIPrefab, "Title", "pause_title", "Pause");
        Text(controller.options.UIPrefab, "Title", "options_title", "Options");
        var languages = WorldScene.Obj("Languages").AddComponent<LanguageSelector>();
        languages.languageChanged = new UnityEngine.Events.UnityEvent();
        languages.delay = 0.5f;
        // Each lambda captures its own loop variable, so the English button switches to EN and the
        // Portugues button switches to PT.
        foreach (var (name, code) in new[] { ("English", InternationalizationManager.EN), ("Portugues", InternationalizationManager.PT) })
            Button(controller.options.UIPrefab, name).onClick.AddListener(() => languages.SetLanguage(code));
        // Runs after the language buttons, so both the buttons and the arrow setter end in the
        // same SetLanguage call.
        LanguageSetter(controller.options, languages);
        // Must come after pause and options are assigned, because Controls places the pad icon and
        // the controls page inside their panels.
        Controls(controller);
        Button(controller.pause.UIPrefab, "Options").onClick.AddListener(() => controller.Enable("options"));
        Button(controller.pause.UIPrefab, "Credits").onClick.AddListener(() => controller.Enable("credits"));

        // The credits' player and the death screen's counter stay awake beside the menus they fill.
        var creditsPlayer = WorldScene.Obj("CreditsPlayer", canvas);
        var credits = creditsPlayer.AddComponent<UIController_Credits>();
        credits.audioListener = WorldScene.Obj("AudioListener").AddComponent<AudioListener>();
        credits.videoPlayer = creditsPlayer.AddComponent<VideoPlayer>();
        credits.videoPlayer.targetTexture = new RenderTexture();

        // The death screen counts what the hero loses.
        var deathScreen = WorldScene.Obj("DeathScreen", canvas);
        var death = deathScreen.AddComponent<UIController_Death>();
        // The fade group sits on the death panel itself, so fading it shows or hides the money and
        // relic texts that are its children.
        death.canvasGroup = controller.death.UIPrefab.AddComponent<CanvasGroup>();
        death.source = deathScreen.AddComponent<AudioSource>();
        death.fadeInDuration = 0.5f;
        death.maxItemsDuration = 0.5f;
        // Appends three money texts (Money0 to Money2) and then six relic texts (Relic0 to Relic5)
        // to the lists the component already holds.
        for (int i = 0; i < 3; i++) death.textMoney.Add(WorldScene.Obj("Money" + i, controller.death.UIPrefab).AddComponent<TextMeshProUGUI>());
        for (int i = 0; i < 6; i++) death.textRelics.Add(WorldScene.Obj("Relic" + i, controller.death.UIPrefab).AddComponent<TextMeshProUGUI>());

        // The game-over view and its context, bound by name.
        var over = WorldScene.Obj("GameOver", canvas);
        var context = over.AddComponent<GameOverContext>();
        context.GameOverView = Panel(over, "View");
        // FindObjectOfType returns null when no network manager is in the scene, and the context
        // then gets null.
        context.networkManager = Object.FindObjectOfType<Dravirel.MONNetwork.MONNetworkManager>();
        var days = WorldScene.Obj("Days", context.GameOverView);
        days.AddComponent<TextMeshProUGUI>();
        var binder = days.AddComponent<TextBinder>();
        // The binder names its context by the type's full name, and the exit button reuses that
        // same string, so both bind to the one GameOverContext. The method name comes from nameof
        // and follows a rename, but "daysPassed" is a plain string.
        binder.Context = typeof(GameOverContext).ToString();
        binder.Property = "daysPassed";
        var exit = Button(context.GameOverView, "Exit").gameObject.AddComponent<ButtonBinder>();
        exit.Context = binder.Context;
        exit.Method = nameof(GameOverContext.ExitMenu);

        // The chat menu's panel becomes the chat's input line.
        Chat(canvas, prefabs, controller.chat.UIPrefab);

        Audio(prefabs);

        var notice = WorldScene.Obj("Notification", canvas);
        // The NetworkIdentity is there so Mirror can treat the notice as a networked object.
        notice.AddComponent<NetworkIdentity>();
        var notification = notice.AddComponent<Notification>();
        notification.PopUp = WorldScene.Obj("PopUp", notice);
        // The pop-up starts hidden.
        notification.PopUp.SetActive(false);
        notification.TextMesh = WorldScene.Obj("Text", notification.PopUp).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>Input: the default maps that Rewired's input manager holds, the controller watch, the pad icon of
    /// the pause menu, and the controls page of the options (a row per action, its key icon, the rebinder).</summary>
    static void Controls(GameMenusController controller)
    {
        // Only the first player's maps are checked and loaded.
        var player = ReInput.players.GetPlayer(0);
        // Default maps are added only while the keyboard has no "Default" map, so building twice
        // does not register the file's maps again.
        if (player.controllers.maps.GetMap(ControllerType.Keyboard, player.controllers.Keyboard.id, "Default", "Default") == null)
        {
            var maps = new Dictionary<ControllerType, ControllerMap>();
            // Each row holds a ControllerType name, two strings passed to AddElementMap, and an
            // AxisRange name. An unknown enum name makes Enum.Parse throw, and a row with fewer
            // than four columns throws too.
            foreach (var line in File.ReadAllLines(Path.Combine(Application.dataPath, "Data", "interface-input.tsv")))
            {
                // Comment rows starting with # and blank rows are skipped.
                if (line.StartsWith("#") || line.Trim().Length == 0) continue;
                var f = line.Split('\t');
                var type = (ControllerType)System.Enum.Parse(typeof(ControllerType), f[0]);
                // One map per controller type, created on the first row of that type and filled by
                // all later rows of it.
                if (!maps.TryGetValue(type, out var map)) maps[type] = map = new ControllerMap(type, 0);
                map.AddElementMap(f[1], f[2], (AxisRange)System.Enum.Parse(typeof(AxisRange), f[3]));
            }
            foreach (var map in maps.Values) ReInput.AddDefaultMap(map);
        }

        // The key, button and pad icons, from the Resources folder.
        var icons = ScriptableObject.CreateInstance<ButtonList>();
        // Every icon is a one-pixel sprite named after the icon, and the high-quality and
        // pixel-art slots share that same sprite.
        icons.keyboardBase = new ButtonSprites { HighQuality = Blank("Key"), PixelArt = Blank("Key") };
        icons.mouse = new List<MouseOption> { new MouseOption { name = "Left Mouse Button", sprites = new ButtonSprites { HighQuality = Blank("LMB"), PixelArt = Blank("LMB") } } };
        icons.joystick = new List<JoystickOption>();
        // Each pad entry gets an Xbox and a PlayStation sprite, named with a prefix, for example
        // "Xbox A" and "PS A".
        foreach (var name in new[] { "A", "B", "Start", "Left Stick X" })
            icons.joystick.Add(new JoystickOption { name = name, xbox = new ButtonSprites { HighQuality = Blank("Xbox " + name), PixelArt = Blank("Xbox " + name) },
                playstation = new ButtonSprites { HighQuality = Blank("PS " + name), PixelArt = Blank("PS " + name) } });
        // Registered under the key "ButtonList", so code that looks the list up must use that key.
        Resources.Register("ButtonList", icons);

        var watch = WorldScene.Obj("ControllerManager");
        // Unity throws when a tag is not defined in the project's tag list, so "ControllerManager"
        // must exist there.
        watch.tag = "ControllerManager";
        watch.AddComponent<ControllerManager>();
        var pad = WorldScene.Obj("PadIcon", controller.pause.UIPrefab);
        pad.AddComponent<Image>();
        var icon = pad.AddComponent<DynamicInputIcon>();
        icon.pc = Blank("PC");
        icon.xbox = Blank("Xbox");
        icon.ps4 = Blank("PS4");

        var controls = WorldScene.Obj("Controls", controller.options.UIPrefab);
        var rebind = controls.AddComponent<Rebind>();
        rebind.backButton = WorldScene.Obj("Back Button", controls).AddComponent<BackButton>();
        // The waiting, conflict and confirmation pop-ups are panels, so they start hidden.
        rebind.waitingPopup = Panel(controls, "Waiting");
        rebind.conflictPopup = Panel(controls, "Conflict");
        rebind.replace = Button(rebind.conflictPopup, "Replace");
        rebind.cCancel = Button(rebind.conflictPopup, "Cancel");
        rebind.cTmp = WorldScene.Obj("Text", rebind.conflictPopup).AddComponent<TextMeshProUGUI>();
        rebind.rebidingConfirmationPopup = Panel(controls, "Confirmation");
        rebind.confirm = Button(rebind.rebidingConfirmationPopup, "Confirm");
        rebind.erase = Button(rebind.rebidingConfirmationPopup, "Erase");
        rebind.rCancel = Button(rebind.rebidingConfirmationPopup, "Cancel");
        rebind.rTmp = WorldScene.Obj("Text", rebind.rebidingConfirmationPopup).AddComponent<TextMeshProUGUI>();
        // Each row is a button named after its action. Its lambda captures that action, so
        // clicking the "Dash" row calls K_Rebind("Dash").
        foreach (var action in new[] { "Jump", "Dash", "Interaction" })
        {
            var row = Button(controls, action);
            row.onClick.AddListener(() => rebind.K_Rebind(action));
            var key = WorldScene.Obj("Key", row.gameObject);
            var sprite = key.AddComponent<ActionToSprite>();
            sprite.action = action;
            // The key icon shows the positive side of the action's keyboard binding.
            sprite.axisRange = AxisRange.Positive;
            sprite.controllerType = ControllerType.Keyboard;
            sprite.image = key.AddComponent<Image>();
            sprite.tmp = WorldScene.Obj("Text", key).AddComponent<TextMeshProUGUI>();
        }
        var shortcuts = controls.AddComponent<ActionToEvent>();
        // When the "RestoreDefaults" input action fires, the rebinder puts the default bindings
        // back.
        var restore = new ActionToEvent.UIAction { actions = new List<string> { "RestoreDefaults" }, onTrigger = new UnityEngine.Events.UnityEvent() };
        restore.onTrigger.AddListener(rebind.RestoreDefaults);
        shortcuts.list = new List<ActionToEvent.UIAction> { restore };
    }

    /// <summary>Audio: each room's biome names its music and ambience for day and night; the music and the ambience
    /// managers loop the named track; the global sound player plays one-off sounds; the sun and moon that travel shows.</summary>
    static void Audio(GameObject prefabs)
    {
        // The first row is a header and is skipped. The columns are biome id, day music, night
        // music, day ambience and night ambience.
        var rows = File.ReadAllLines(Path.Combine(Application.dataPath, "Data", "interface-biomes.tsv")).Skip(1)
            .Where(l => l.Trim().Length > 0).Select(l => l.Split('\t')).ToList();
        // ToDictionary throws on a repeated biome id, so each id may appear in only one row.
        var biomes = rows.ToDictionary(f => f[0], f =>
        {
            var biome = ScriptableObject.CreateInstance<BiomeSpawn>();
            biome.name = f[0];
            (biome.dayMusic, biome.nightMusic, biome.dayAmbient, biome.nightAmbient) = (f[1], f[2], f[3], f[4]);
            return biome;
        });
        // A room gets a biome only when its RoomData has no spawn data yet and its id matches a
        // biome id, so rooms set elsewhere keep theirs. A scene with no RoomManager fails here.
        foreach (var room in Object.FindObjectOfType<RoomManager>().roomList.rooms)
        {
            var data = room.prefab.GetComponent<RoomData>();
            if (data.spawnData == null && biomes.TryGetValue(room.id, out var biome)) data.spawnData = biome;
        }
        WorldScene.Obj("BiomeGPS").AddComponent<BiomeGPS>();

        var music = WorldScene.Obj("Music").AddComponent<AmbientSoundManager>();
        var ambience = WorldScene.Obj("Ambience").AddComponent<AmbientSoundManager>();
        // The second manager is flagged as the sound-effects one, which tells it apart from the
        // music manager.
        ambience.SFXManager = true;
        // Music tracks are every day and night music id plus "invasion", with repeats removed. Two
        // biomes that both use the same day track share one looper.
        var tracks = rows.SelectMany(f => new[] { f[1], f[2] }).Append("invasion").Distinct();
        foreach (var id in tracks) music.AmbientSounds.Add(new AmbientSound { id = id, sound = Looper(music.gameObject, id) });
        // Ambience ids are collected separately, so an id used for both music and ambience gets a
        // looper under each manager.
        foreach (var id in rows.SelectMany(f => new[] { f[3], f[4] }).Distinct())
            ambience.AmbientSounds.Add(new AmbientSound { id = id, sound = Looper(ambience.gameObject, id) });
        music.verommusPart1 = Looper(music.gameObject, "verommus_1");
        music.verommusPart2 = Looper(music.gameObject, "verommus_2");

        var global = WorldScene.Obj("GlobalSound");
        // The global player's source sits on its own object, apart from the loopers.
        global.AddComponent<GlobalSoundPlayer>().source = global.AddComponent<AudioSource>();

        // The sky is built only when the scene has no SunMoon yet.
        if (Object.FindObjectOfType<SunMoon>() == null)
        {
            var sky = WorldScene.Obj("SunMoon").AddComponent<SunMoon>();
            sky.timeCounter = Object.FindObjectOfType<Dravirel.Time.TimeCounter>();
            sky.camera = WorldScene.Obj("SkyCamera", sky.gameObject).AddComponent<Camera>();
            // An orthographic size of 5 means the sky camera sees 10 world units from top to
            // bottom.
            sky.camera.orthographicSize = 5;
            sky.sun = WorldScene.Obj("Sun", sky.gameObject);
            sky.moon = WorldScene.Obj("Moon", sky.gameObject);
            sky.stars = WorldScene.Obj("Stars", sky.gameObject);
        }
    }

    /// <summary>
    /// Each looper gets its own child object named by the track id, so one manager holds one child
    /// per track.
    /// </summary>
    static AudioLooper Looper(GameObject parent, string id)
    {
        var go = WorldScene.Obj(id, parent);
        var source = go.AddComponent<AudioSource>();
        source.volume = 0.8f;
        var looper = go.AddComponent<AudioLooper>();
        // 44100 × 60 samples at 44100 Hz in two channels, not streamed, gives a 60-second stereo
        // clip named after the id.
        looper.music = AudioClip.Create(id, 44100 * 60, 2, 44100, false);
        return looper;
    }

    /// <summary>The options' language setter: its arrows step through the languages, and opening the options shows the
    /// current one.</summary>
    static void LanguageSetter(Menu options, LanguageSelector languages)
    {
        // The template sits under a holder that is switched off, so the registered "UIOption"
        // never shows itself.
        var option = WorldScene.Obj("UIOption", WorldScene.Obj("(InterfaceResources)"));
        option.transform.parent.gameObject.SetActive(false);
        WorldScene.Obj("Text", option).AddComponent<TextMeshProUGUI>();
        Resources.Register("UIOption", option);

        var go = WorldScene.Obj("Language", options.UIPrefab);
        var setter = go.AddComponent<TMP_Setter>();
        setter.rectTransform = WorldScene.Obj("Options", go).AddComponent<RectTransform>();
        setter.plusButton = Button(go, "Plus");
        setter.minusButton = Button(go, "Minus");
        // The position of each code must match its SetterOption index: 0 is English and 1 is
        // Portuguese.
        var codes = new[] { InternationalizationManager.EN, InternationalizationManager.PT };
        setter.options = new List<SetterOption> { new SetterOption(0, "English", null), new SetterOption(1, "Português", null) };
        setter.onValueChanged = new SetterEvent();
        // The check skips SetLanguage when the chosen code is already current, so stepping onto
        // the language in use does not switch it again.
        setter.onValueChanged.AddListener(i => { if (InternationalizationManager.CURRENT_LANGUAGE != codes[i]) languages.SetLanguage(codes[i]); });
        // IndexOf gives -1 when the current language is neither EN nor PT.
        options.OnEnable.AddListener(() => setter.index = System.Array.IndexOf(codes, InternationalizationManager.CURRENT_LANGUAGE));
    }

    /// <summary>The profile page: level, XP and its bar, and the relics the hero carries.</summary>
    static void Profile(GameObject page, GameObject prefabs)
    {
        var profile = page.AddComponent<UIController_Profile>();
        profile.level = WorldScene.Obj("Level", page).AddComponent<TextMeshProUGUI>();
        profile.currentXp = WorldScene.Obj("XP", page).AddComponent<TextMeshProUGUI>();
        profile.levelProgressBar = WorldScene.Obj("XPBar", page).AddComponent<Image>();
        profile.relicGrid = WorldScene.Obj("Relics", page);
        // The relic visualizer is built as a prefab under the prefabs parent, and the profile
        // creates one copy per relic from it.
        var relic = WorldScene.Prefab(prefabs, "RelicVisualizer");
        var visualizer = relic.AddComponent<Visualizer_Relic>();
        visualizer.sprite = relic.AddComponent<Image>();
        visualizer.amount = WorldScene.Obj("Amount", relic).AddComponent<TextMeshProUGUI>();
        profile.relicVisualizerPrefab = relic;
        profile.relicSprite = WorldScene.Obj("RelicIcon", page).AddComponent<Image>();
        profile.relicFade = WorldScene.Obj("RelicInfo", page).AddComponent<CanvasGroup>();
        profile.relicName = WorldScene.Obj("Name", profile.relicFade.gameObject).AddComponent<TextMeshProUGUI>();
        profile.relicDescription = WorldScene.Obj("Description", profile.relicFade.gameObject).AddComponent<TextMeshProUGUI>();
        // The page is given a SetSelectedOnEnable component as its selectable.
        profile.selectable = page.AddComponent<Dravirel.UI.General.SetSelectedOnEnable>();
    }

    /// <summary>
    /// A one-pixel sprite pivoted at its bottom-left corner; only its name tells the icons apart.
    /// </summary>
    static Sprite Blank(string name)
    {
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>The chat: the history that fades, and the input line that the chat menu shows.</summary>
    static void Chat(GameObject canvas, GameObject prefabs, GameObject input)
    {
        var box = WorldScene.Obj("Chat", canvas);
        box.AddComponent<RectTransform>();
        box.AddComponent<NetworkIdentity>();
        var chat = box.AddComponent<Chat>();
        // At most 20 messages. The history and the input line fade after 5 seconds, with a
        // 3-second wait after each new message.
        chat.messageLimit = 20;
        chat.historyFadeOutTime = chat.inputFadeOutTime = 5f;
        chat.delayAfterNewMessage = 3f;
        HeroColors(chat);
        // The cast works because the RectTransform added above replaces the object's plain
        // Transform.
        chat.mainParent = (RectTransform)box.transform;
        chat.history = WorldScene.Obj("History", box);
        chat.historyFade = chat.history.AddComponent<CanvasGroup>();
        // The input fade sits on the chat menu's panel, so it fades the whole input line.
        chat.inputFade = input.AddComponent<CanvasGroup>();
        chat.inputField = WorldScene.Obj("Field", input).AddComponent<TMP_InputField>();
        var line = WorldScene.Prefab(prefabs, "ChatLine");
        line.AddComponent<TextMeshProUGUI>();
        chat.textPrefab = line;
    }

    /// <summary>The colour of each hero's name in the chat, and of the system's.</summary>
    internal static void HeroColors(Chat chat)
    {
        // The colour channels run from 0 to 1, so (1, 0.55, 0.75) is a light pink.
        chat.allureColor = new Color(1f, 0.55f, 0.75f);
        chat.ninnColor = new Color(0.45f, 0.9f, 0.6f);
        chat.rhysColor = new Color(1f, 0.45f, 0.35f);
        chat.vylatColor = new Color(0.5f, 0.8f, 1f);
        chat.lanceColor = new Color(1f, 0.8f, 0.35f);
        chat.consoleColor = Color.yellow;
    }

    static void TooltipItem(GameObject canvas)
    {
        var go = WorldScene.Obj("ItemTooltip", canvas);
        var tip = go.AddComponent<Tooltip_Item>();
        // The container is the tooltip's own root object.
        tip.tooltipContainer = go;
        go.AddComponent<RectTransform>();
        tip.tooltipObject = WorldScene.Obj("Box", go);
        tip.tooltipObject.AddComponent<RectTransform>();
        // The box starts hidden, so nothing shows until a tooltip is requested.
        tip.tooltipObject.SetActive(false);
    }

    /// <summary>
    /// Pairs a menu id with a hidden panel. The id is lowercase, the panel name is the display
    /// name.
    /// </summary>
    static RandomMenu Random(GameObject parent, string id, string name) => new RandomMenu { id = id, UIPrefab = Panel(parent, name) };

    static GameObject Panel(GameObject parent, string name)
    {
        var go = WorldScene.Obj(name, parent);
        // Panels start inactive, so every menu is hidden until it is enabled.
        go.SetActive(false);
        return go;
    }

    static IntlText Text(GameObject parent, string name, string key, string text)
    {
        var go = WorldScene.Obj(name, parent);
        go.AddComponent<TextMeshProUGUI>();
        var intl = go.AddComponent<IntlText>();
        // The key selects the translated string, and defaultText is the given English text.
        intl.key = key;
        intl.defaultText = text;
        return intl;
    }

    static Button Button(GameObject parent, string name)
    {
        var go = WorldScene.Obj(name, parent);
        // The Image gives the button a graphic that raycasts hit, so clicks reach it.
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }
}
